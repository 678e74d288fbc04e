/*
 * Array node for the JSON tree. It keeps child nodes in order, stores the shared JsonNull instance
 * in place of null, and treats a string key as a request to append. Instances come from a pool
 * created with Json.POOL_SIZE. free clears the children through ListUtil.ClearAndFree before
 * returning the array to that pool. Reads at an out-of-range index return a lazily created node
 * rather than throwing.
 */
using UnityEngine ;
using Math ;
using System ;
using System.Text ;
using System.Collections ;
using System.Collections.Generic ;
using System.Diagnostics;
using Debug = UnityEngine.Debug ;




namespace Util {
    
/** \brief A specialization of a jsonNode, holds an ordered list of JSON nodes */
public class JsonArray : JsonNode
{
    /** \brief Creates an empty array from the pool */
	public static new JsonArray Create(){
		return Pool.create();
	}

	/// <summary>
	/// Each entry is appended with Add, in list order; the other Create overloads do the same for
	/// their value types.
	/// </summary>
	public static       JsonArray Create(IReadOnlyList<string> list){
		var jsonArray = Pool.create();
		foreach(var str in list){
			jsonArray.Add(str);
		}

		return jsonArray;
	}
	
	public static       JsonArray Create(IReadOnlyList<int> list){
		var jsonArray = Pool.create();
		foreach(var aVal in list){
			jsonArray.Add(aVal);
		}

		return jsonArray;
	}
	public static       JsonArray Create(IReadOnlyList<float> list){
		var jsonArray = Pool.create();
		foreach(var aVal in list){
			jsonArray.Add(aVal);
		}

		return jsonArray;
	}
	public static       JsonArray Create(IReadOnlyList<double> list){
		var jsonArray = Pool.create();
		foreach(var aVal in list){
			jsonArray.Add(aVal);
		}

		return jsonArray;
	}
	public static       JsonArray Create(IReadOnlyList<bool> list){
		var jsonArray = Pool.create();
		foreach(var aVal in list){
			jsonArray.Add(aVal);
		}

		return jsonArray;
	}
	
	
	public override       bool      inline {
		// When true, writeToStringBuilder prints this array and everything inside it in compact
		// form.
		get => inline_;
		set => inline_ = value;
	}
	
	/** Returns the tag */
    public override JsonNodeType tag { get { return JsonNodeType.Array; } }
    /** Returns true if an array */
    public override bool isArray { get { return true; } }
    /** The # of items in the node */
    public override int Count { get { return list_.Count; } }

    /** \brief The array is handled like a list the key is ignored */
    public override void Add(string key, JsonNode item) 
    {
        // Null items are stored as JsonNull.Instance_, so the list never holds null.
        if(item == null){
            item = JsonNull.Instance_;
        }
        list_.Add(item);
    }

    /** \brief Returns the object in the list at the given index.  Returns null if it could not.  Removes it from the node.
     *  The count for this node will be different.*/
    public override JsonNode Remove(int index) 
    {
        if (index < 0 || index >= list_.Count) 
            return null;
        var tmp = list_[index];
        list_.RemoveAt(index);
        return tmp;
    }

    /** \brief Removes the given node from the node */
    public override JsonNode Remove(JsonNode node) 
    {
        // Returns the node passed in, whether or not it was in the array.
        list_.Remove(node);
        return node;
    }

    /** \brief Returns an enumerator (Iterator) to go through the nodes */
    public override Enumerator GetEnumerator() { return new Enumerator(list_.GetEnumerator()); }
    
    /** \brief Gets the childre nodes */
    public override IEnumerable<JsonNode> Children {
        get {
            return list_;
        }
    }
    
    /** \brief used to access the node as an array.  Set to add an item */
    public override JsonNode this[int index] { 
        get 
        {
            // A read at an out-of-range index yields a JsonLazyCreator bound to this array instead
            // of throwing.
            if (index < 0 || index >= list_.Count)
                return JsonLazyCreator.Create(this);
            return list_[index];
        }
        set 
        {
            if(value == null){
                value = JsonNull.Instance_;
            }
            // Any out-of-range index appends instead, so setting index 10 on a two-item array puts
            // the value at index 2.
            if (index < 0 || index >= list_.Count) 
                list_.Add(value);
            else
                list_[index] = value;
        }
    }
	/** \brief The key is ignored.  Get returns a lazily created node, 
	 *  set adds the value to the end of the array */
	public override JsonNode this[string key] 
	{ 
		get { return JsonLazyCreator.Create(this); }
		set 
		{ 
			if(value == null){
				value = JsonNull.Instance_;
			}

			list_.Add(value);
		}
	}
    
	internal override void writeToStringBuilder ( StringBuilder stringBuilder, int startIndent, int indentIncrement,
	                                              JsonTextMode mode )
	{
        stringBuilder.Append('[');
        int count = list_.Count;

		// The compact mode is passed down to every nested node, so inline_ flattens the whole
		// subtree.
		if(inline_){
			mode = JsonTextMode.Compact;
		}
		
        for(int idx = 0; idx < count; ++idx){
            // Separators and line breaks come only between elements. With Indent, a start of 0 and
            // an increment of 2, two elements give "[", the first element, ",", a newline, two
            // spaces, the second element and "]".
            if(idx > 0){
                stringBuilder.Append(',');
                if(mode == JsonTextMode.Indent){
                    stringBuilder.AppendLine();
                    stringBuilder.Append(' ',startIndent + indentIncrement);
                }
            }
            list_[idx].writeToStringBuilder ( stringBuilder, startIndent + indentIncrement, indentIncrement, mode);
        }
        stringBuilder.Append(']');
    }

    /// <summary>
    /// The pool is built with Json.POOL_SIZE and a thread-safety flag from UtilConstants. The
    /// constructor is private, so arrays come only from this pool through Create.
    /// </summary>
    internal static Pool<JsonArray>      Pool = PoolMgr.CreatePool( () => new JsonArray(), Json.POOL_SIZE, UtilConstants.Instance_.JSON_THREADSAFE ) ;

	public override void free(){
		ListUtil.ClearAndFree( list_ );
		// Reset so that a reused array does not print in compact form because of its previous use.
		inline_ = false;
		Pool.free( this );
	}

    private JsonArray(){}

    private List<JsonNode>      list_       = new List<JsonNode>(5);
	private bool                inline_ ;
}


}
