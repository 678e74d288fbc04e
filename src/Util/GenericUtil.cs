/*
 * Provides generic arithmetic and parsing chosen by type parameter: each extension method looks up
 * one handler for its closed type T and forwards to it. For arithmetic the handler is the shared
 * Operator object when it implements IOperatorUtil<T>, which covers int, float, Vector2, Vector3
 * and Color. For any other type it is a fallback whose every method throws NotSupportedException
 * naming the type. Parsing works the same way with ParseUtil, which covers int, bool, float,
 * string, uint and double, and a fallback that reports failure. The static field initializer makes
 * this choice once per T, and each holder also has a reset method marked with
 * RuntimeInitializeOnLoadMethod for subsystem registration.
 */
using UnityEngine ;
using System ;


namespace Util
{
    /**
     @ingroup Util
     Functions to make functions that require types easier
    */
    public static class GenericUtil
    {
        /// <summary>
        /// For int, 3.add(4) reaches Operator.add(int, int) and returns 7. The struct constraint
        /// admits any value type, but only the types Operator implements avoid the throwing
        /// fallback.
        /// </summary>
        public static T add<T>( this T a, T b )
            where T : struct
        {
            return TypedOperatorUtil<T>.Instance_.add( a, b ) ;
        }


        public static T sub<T>( this T a, T b )
            where T : struct
        {
            return TypedOperatorUtil<T>.Instance_.sub( a, b ) ;
        }

        public static T mult<T>( this T a, T b )
            where T : struct
        {
            return TypedOperatorUtil<T>.Instance_.mult( a, b ) ;
        }

        /// <summary>
        /// The float-factor overload scales any supported type; for int the product is truncated,
        /// so 7.mult(0.5f) gives 3.
        /// </summary>
        public static T mult<T>( this T a, float b )
            where T : struct
        {
            return TypedOperatorUtil<T>.Instance_.mult( a, b ) ;
        }

        public static T div<T>( this T a, T b )
            where T : struct
        {
            // Dividing by a float works for every supported type, but dividing a vector or a
            // colour by another of its kind throws.
            return TypedOperatorUtil<T>.Instance_.div( a, b ) ;
        }

        public static T div<T>( this T a, float b )
            where T : struct
        {
            return TypedOperatorUtil<T>.Instance_.div( a, b ) ;
        }

        /// <summary>
        /// Gives a float comparison of two values: a plain quotient for numbers, the ratio of
        /// magnitudes for vectors and the ratio of grayscale values for colours.
        /// </summary>
        public static float ratio<T>( this T a, T b )
            where T : struct
        {
            return TypedOperatorUtil<T>.Instance_.ratio( a, b ) ;
        }

        /// <summary>
        /// Unlike the arithmetic methods this one has no struct constraint, so string is accepted.
        /// For an unsupported type it returns false and sets res to the default value.
        /// </summary>
        public static bool TryParse<T>( string val, out T res )
        {
            return TypedParseUtil<T>.Instance_.parse( val, out res ) ;
        }

        //________________________________________________
        private interface IOperatorUtil<T>
        {
            T     add( T a, T b ) ;
            T     sub( T a, T b ) ;
            T     mult( T a, T b ) ;
            T     mult( T a, float b ) ;
            T     div( T a, T b ) ;
            T     div( T a, float b ) ;
            float ratio( T a, T b ) ;
        }

        //________________________________________________
        private class TypedOperatorUtil<T>
        {
            public static IOperatorUtil<T> Instance_
            {
                get => InstanceRef_ ;
            }

            [RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.SubsystemRegistration )]
            static void ExpPlayModeResetStatics()
            {
                // Makes the same choice as the field initializer below; the cast only succeeds
                // when Operator implements IOperatorUtil<T>.
                InstanceRef_ = Operator.Instance_ as IOperatorUtil<T> ?? new DefaultOperatorUtil<T>() ;
            }

            /// <summary>
            /// Evaluated once per closed type T, so each T keeps the handler chosen here.
            /// </summary>
            private static IOperatorUtil<T> InstanceRef_ = Operator.Instance_ as IOperatorUtil<T> ?? new DefaultOperatorUtil<T>() ;

            //________________________________________________
            private class DefaultOperatorUtil<V> : IOperatorUtil<V>
            {
                /// <summary>
                /// Each method throws NotSupportedException naming the type and the operation, so
                /// an unsupported T only fails when an operation is actually called.
                /// </summary>
                public V add( V a, V b )
                {
                    throw new NotSupportedException( "Need an IOperatorUtil for " + typeof(V).FullName + " with add" ) ;
                }

                public V sub( V a, V b )
                {
                    throw new NotSupportedException( "Need an IOperatorUtil for " + typeof(V).FullName + " with sub" ) ;
                }

                public V mult( V a, V b )
                {
                    throw new NotSupportedException( "Need an IOperatorUtil for " + typeof(V).FullName + " with mult" ) ;
                }

                public V mult( V a, float b )
                {
                    throw new NotSupportedException( "Need an IOperatorUtil for " + typeof(V).FullName + " with mult" ) ;
                }

                public V div( V a, V b )
                {
                    throw new NotSupportedException( "Need an IOperatorUtil for " + typeof(V).FullName + " with div" ) ;
                }

                public V div( V a, float b )
                {
                    throw new NotSupportedException( "Need an IOperatorUtil for " + typeof(V).FullName + " with div" ) ;
                }

                public float ratio( V a, V b )
                {
                    throw new NotSupportedException( "Need an IOperatorUtil for " + typeof(V).FullName + " with ratio" ) ;
                }
            }
            //________________________________________________
            private class Operator : IOperatorUtil<int>,
                IOperatorUtil<float>,
                IOperatorUtil<Vector2>,
                IOperatorUtil<Vector3>,
                IOperatorUtil<Color>
            {
                /// <summary>
                /// Created on the first request and shared by every TypedOperatorUtil&lt;T&gt;. For
                /// float, mult(float, float) and div(float, float) fill both the same-type slot and
                /// the float-factor slot of the interface, because the two signatures are the same.
                /// </summary>
                public static Operator Instance_
                {
                    get
                    {
                        if ( InstanceRef_ == null )
                        {
                            InstanceRef_ = new Operator() ;
                        }

                        return InstanceRef_ ;
                    }
                }

                [RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.SubsystemRegistration )]
                static void ExpPlayModeResetStatics()
                {
                    // Clearing the instance makes the next read of Instance_ build a new one.
                    InstanceRef_ = null ;
                }
                
                private static Operator InstanceRef_ ;

                public int add( int a, int b )
                {
                    return a + b ;
                }

                public int sub( int a, int b )
                {
                    return a - b ;
                }

                public int mult( int a, int b )
                {
                    return a * b ;
                }

                public int mult( int a, float b )
                {
                    // Multiplies as float and then truncates toward zero: 7 * 0.5f = 3.5 gives 3,
                    // and -7 * 0.5f gives -3.
                    return (int)( a * b ) ;
                }

                public int div( int a, int b )
                {
                    // Integer division truncates, so 7 / 2 is 3, and a zero divisor throws
                    // DivideByZeroException.
                    return a / b ;
                }

                public int div( int a, float b )
                {
                    return (int)( a / b ) ;
                }

                public float ratio( int a, int b )
                {
                    // The cast comes first so the division is done in float: 3 and 4 give 0.75,
                    // not 0.
                    return (float)a / b ;
                }

                public float add( float a, float b )
                {
                    return a + b ;
                }

                public float sub( float a, float b )
                {
                    return a - b ;
                }

                public float mult( float a, float b )
                {
                    return a * b ;
                }

                /// <summary>
                /// Float division by zero gives infinity or NaN instead of throwing.
                /// </summary>
                public float div( float a, float b )
                {
                    return a / b ;
                }

                public float ratio( float a, float b )
                {
                    return a / b ;
                }

                public Vector2 add( Vector2 a, Vector2 b )
                {
                    return a + b ;
                }

                public Vector2 sub( Vector2 a, Vector2 b )
                {
                    return a - b ;
                }

                public Vector2 mult( Vector2 a, Vector2 b )
                {
                    // Vector2 has no component-wise product here; only the float-factor overload
                    // works.
                    throw new NotSupportedException( "Cannot mult Vector2s" ) ;
                }

                public Vector2 mult( Vector2 a, float b )
                {
                    return a * b ;
                }

                public Vector2 div( Vector2 a, Vector2 b )
                {
                    throw new NotSupportedException( "Cannot div Vector2s" ) ;
                }

                public Vector2 div( Vector2 a, float b )
                {
                    return a / b ;
                }

                public float ratio( Vector2 a, Vector2 b )
                {
                    // Compares lengths only: (3, 4) against (0, 10) gives 5 / 10 = 0.5, whatever
                    // the directions.
                    return a.magnitude / b.magnitude ;
                }

                public Vector3 add( Vector3 a, Vector3 b )
                {
                    return a + b ;
                }

                public Vector3 sub( Vector3 a, Vector3 b )
                {
                    return a - b ;
                }

                public Vector3 mult( Vector3 a, Vector3 b )
                {
                    throw new NotSupportedException( "Cannot mult Vector3s" ) ;
                }

                public Vector3 mult( Vector3 a, float b )
                {
                    return a * b ;
                }

                public Vector3 div( Vector3 a, Vector3 b )
                {
                    throw new NotSupportedException( "Cannot div Vector3s" ) ;
                }

                public Vector3 div( Vector3 a, float b )
                {
                    return a / b ;
                }

                public float ratio( Vector3 a, Vector3 b )
                {
                    return a.magnitude / b.magnitude ;
                }

                public Color add( Color a, Color b )
                {
                    return a + b ;
                }

                public Color sub( Color a, Color b )
                {
                    return a - b ;
                }

                public Color mult( Color a, Color b )
                {
                    throw new NotSupportedException( "Cannot mult Colors" ) ;
                }

                public Color mult( Color a, float b )
                {
                    return a * b ;
                }

                public Color div( Color a, Color b )
                {
                    throw new NotSupportedException( "Cannot div Colors" ) ;
                }

                public Color div( Color a, float b )
                {
                    return a / b ;
                }

                /// <summary>
                /// Color.grayscale is a weighted mix of the red, green and blue channels.
                /// </summary>
                public float ratio( Color a, Color b )
                {
                    // you don't want to add the alpha
                    return a.grayscale / b.grayscale ;
                }
            }
        }

        //________________________________________________
        private interface IParseUtil<T>
        {
            bool parse( string val, out T parsedVal ) ;
        }

        //________________________________________________
        private class TypedParseUtil<T>
        {
            public static IParseUtil<T> Instance_
            {
                get => InstanceRef_ ;
            }

            
            [RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.SubsystemRegistration )]
            static void ExpPlayModeResetStatics()
            {
                // Makes the same choice as the field initializer below; ParseUtil is used only
                // when it implements IParseUtil<T>.
                InstanceRef_ = ParseUtil.Instance_ as IParseUtil<T> ?? new DefaultParseUtil<T>() ;
            }
            
            private static IParseUtil<T> InstanceRef_ = ParseUtil.Instance_ as IParseUtil<T> ?? new DefaultParseUtil<T>() ;

            //________________________________________________
            private class DefaultParseUtil<V> : IParseUtil<V>
            {
                
                /// <summary>
                /// Serves types ParseUtil does not cover: it never throws and only reports failure
                /// with the default value.
                /// </summary>
                public bool parse( string val, out V parsedVal ){
                    parsedVal = default(V) ;
                    return false ;
                }
            }

            private class ParseUtil : IParseUtil<int>,
                IParseUtil<bool>,
                IParseUtil<float>,
                IParseUtil<string>,
                IParseUtil<uint>,
                IParseUtil<double>
            {
                private static ParseUtil InstanceRef_ ;
                public static ParseUtil Instance_
                {
                    get
                    {
                        if ( InstanceRef_ == null )
                        {
                            // A single object built on the first request and shared by every
                            // TypedParseUtil<T>.
                            InstanceRef_ = new ParseUtil() ;
                        }

                        return InstanceRef_ ;
                    }
                }
                
                [RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.SubsystemRegistration )]
                static void ExpPlayModeResetStatics()
                {
                    InstanceRef_ = null ;
                }

                public bool parse( string val, out int parsedVal )
                {
                    return int.TryParse( val, out parsedVal ) ;
                }

                public bool parse( string val, out bool parsedVal )
                {
                    return bool.TryParse( val, out parsedVal ) ;
                }

                public bool parse( string val, out float parsedVal )
                {
                    // The numeric parsers use the standard TryParse overloads, which follow the
                    // current culture's number format. A decimal separator that culture does not
                    // use therefore makes float and double parsing fail.
                    return float.TryParse( val, out parsedVal ) ;
                }
                
                public bool parse( string val, out string parsedVal )
                {
                    // Always succeeds and passes the input through unchanged, including null.
                    parsedVal = val ;
                    return true ;
                }

                public bool parse( string val, out uint parsedVal )
                {
                    return uint.TryParse( val, out parsedVal ) ;
                }

                public bool parse( string val, out double parsedVal )
                {
                    return double.TryParse( val, out parsedVal ) ;
                }
            }
        }
    }
}
