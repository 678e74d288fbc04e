/*
 * Extension methods for scene objects. They build an object's slash-separated path from the root,
 * measure the combined bounds of an object and all its descendants, clone an object so the clone
 * keeps the source's materials, and set the alpha of every renderer under an object. getBounds and
 * the getChildrenBounds overloads call each other to walk the whole hierarchy. setAlpha's
 * vertex-colour path writes into the shared mesh, and the clone helper gives each cloned mesh
 * renderer its own copy of that mesh.
 */
using UnityEngine ;

using Math ;


namespace Util
{
    public static class GameObjectUtil
    {
        public static string getPathString( this GameObject gameObj )
        {
            // Walks up the parents and prepends each name, so Lid under Box under Root gives
            // "Root/Box/Lid".
            var pathStr = new System.Text.StringBuilder( gameObj.name ) ;
            while ( gameObj.transform.parent != null )
            {
                gameObj = gameObj.transform.parent.gameObject ;
                pathStr.Insert( 0, "/" ) ;
                pathStr.Insert( 0, gameObj.name );
            }

            return pathStr.ToString() ;
        }

        public static Bounds getBounds( this GameObject gameObj )
        {
            // The object is switched on for the measurement and its own active flag is restored at
            // the end; each child measured through getChildrenBounds does the same.
            bool bWasActive = gameObj.activeSelf ;
            gameObj.SetActive( true ) ;
            Bounds bounds = new Bounds() ;
            Renderer r = gameObj.GetComponent<Renderer>() ;
            if ( r )
            {
                bounds = r.bounds ;
            }

            TextMesh txt = gameObj.GetComponent<TextMesh>() ;
            if ( txt )
            {
                r = txt.gameObject.GetComponent<Renderer>() ;
                // A default Bounds has centre and size zero, so encapsulating it would pull the
                // origin into the result. A value that IsZero reports is therefore replaced rather
                // than encapsulated.
                if ( bounds.IsZero() )
                {
                    bounds = r.bounds ;
                }
                else
                {
                    bounds.Encapsulate( r.bounds ) ;
                }

                // txt.gameObject is gameObj itself, so its children are folded in here and again
                // on the next line; encapsulating the same bounds twice leaves the result the
                // same.
                bounds = bounds.IsZero() ? txt.gameObject.getChildrenBounds() : txt.gameObject.getChildrenBounds( bounds ) ;
            }

            bounds = bounds.IsZero() ? gameObj.getChildrenBounds() : gameObj.getChildrenBounds( bounds ) ;
            gameObj.SetActive( bWasActive ) ;

            return bounds ;
        }

        //________________________________________________
        private static Bounds getChildrenBounds( this GameObject gameObj )
        {
            Bounds bounds = new Bounds() ;
            foreach ( Transform child in gameObj.transform )
            {
                if ( bounds.IsZero() )
                {
                    // Each child's getBounds covers that child's own descendants, so this
                    // recursion reaches the whole subtree.
                    bounds = child.gameObject.getBounds() ;
                }
                else
                {
                    bounds.Encapsulate( child.gameObject.getBounds() ) ;
                }
            }

            return bounds ;
        }

        //________________________________________________
        private static Bounds getChildrenBounds( this GameObject gameObj, Bounds currBounds )
        {
            foreach ( Transform child in gameObj.transform )
            {
                currBounds.Encapsulate( child.gameObject.getBounds() ) ;
            }

            return currBounds ;
        }
        
        //________________________________________________
        public static GameObject CloneGameObjWithSharedMaterials( this GameObject gameObj )
        {
            GameObject cloneObj = GameObject.Instantiate( gameObj ) ;
            // The two arrays are paired by index, which relies on the clone returning its
            // renderers in the same order as the source it was copied from.
            var        allRenderers  = gameObj.GetComponentsInChildren<Renderer>(true);
            var        cloneRenderers = cloneObj.GetComponentsInChildren<Renderer>(true) ;
            cloneObj.SetActive( true ) ;
            // I am told you decrement ref count on a material if you set it for a renderer
            // so you need to assign after the SetActive call
            cloneObj.SetActive( gameObj.activeSelf ) ;
            int count = allRenderers.Length ;
            for ( int idx = 0 ; idx < count ; ++idx )
            {
                Renderer  correspondingRenderer  = allRenderers[idx] ;
                Renderer  correspondingRenderer2 = cloneRenderers[idx] ;

                if ( correspondingRenderer.sharedMaterials != null )
                {
                    correspondingRenderer2.sharedMaterials = correspondingRenderer.sharedMaterials ;
                }

                MeshRenderer mr = correspondingRenderer2 as MeshRenderer ;
                if( mr != null )
                {
                    var meshFilter = mr.gameObject.GetComponent<MeshFilter>() ;
                    if ( meshFilter != null && meshFilter.sharedMesh != null )
                    {
                        // Reading MeshFilter.mesh makes a copy of the shared mesh for this clone.
                        // Later edits to that mesh, such as setAlpha's vertex colours, then do not
                        // reach the source object.
                        meshFilter.sharedMesh = meshFilter.mesh ;
                    }
                }
            }

            return cloneObj ;
        }

        public static void setAlpha( this GameObject gameObj, float alpha,bool alwaysOnMaterial = false )
        {
            // Renderer.material gives each renderer its own material copy, so this path changes no
            // shared material.
            if ( alwaysOnMaterial )
            {
                foreach ( var renderer in gameObj.GetComponentsInChildren<Renderer>(true) )
                {
                    var newColor = renderer.material.color ;
                    newColor.a = alpha ;
                    
                    renderer.material.color = newColor ;
                }

                return ;
            }
            foreach ( var renderer in gameObj.GetComponentsInChildren<Renderer>(true) )
            {
                MeshRenderer mr = renderer as MeshRenderer ;
                if ( mr != null )
                {
                    MeshFilter mf = mr.gameObject.GetComponent<MeshFilter>() ;
                    // I've had some issues with the alpha in certain Geo for UWP
                    // color.a seems to want all the alphas to be 1
                    // I think this path in project is slow so let's only use it for simple Meshes where
                    // reading and writing back colors is rapid
                    if ( mf && mf.sharedMesh != null && mf.sharedMesh.vertexCount < MAX_VERT_ALPHA_COUNT )
                    {
                        // Meshes with fewer than MAX_VERT_ALPHA_COUNT vertices get the alpha
                        // written into every vertex colour of the shared mesh, so every object
                        // using that mesh changes too. An alpha of 0.5 becomes byte 127.
                        Color32[] colors = mf.sharedMesh.colors32 ;

                        byte alphaByte = (byte)( alpha * 255 ) ;
                        int count = colors.Length ;
                        for ( int idx = 0 ; idx < count ; ++idx )
                        {
                            colors[idx].a = alphaByte ;
                        }
                        mf.sharedMesh.colors32 = colors ;
                    }
                    else
                    {
                        // The colour is read from the shared material when there is one, but it is
                        // always written to the renderer's own material copy.
                        Color c            = renderer.sharedMaterial == null ? renderer.material.color : renderer.sharedMaterial.color ;
                        c.a = alpha ;

                        renderer.material.color = c ;
                    }
                }
                else
                {
                    SpriteRenderer sr = renderer as SpriteRenderer ;
                    if ( sr != null )
                    {
                        Color c = sr.color ;
                        c.a = alpha ;

                        sr.color = c ;
                    }
                    else
                    {
                        Color c = renderer.material.color ;
                        c.a = alpha ;

                        renderer.material.color = c ;
                    }
                }
            }
        }

        private const int MAX_VERT_ALPHA_COUNT = 300 ;
    }
}
