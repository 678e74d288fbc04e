/*
 * A boolean node for the JSON model, taken from a shared pool through Create and returned with
 * free.
 */
using System;
using System.Linq;
using System.Text;

namespace Util
{
public class JsonBool : JsonNode
{
	private bool data_;
	internal static Pool<JsonBool> Pool = PoolMgr.CreatePool<JsonBool>( ()=>{return new JsonBool();}, 50, 
    UtilConstants.Instance_.JSON_THREADSAFE);
  public static JsonBool Create( bool data )
  {
    var ptr = Pool.create();
    ptr.data_ = data;
		return ptr;
  }
  public static JsonBool Create( string data )
  {
    var ptr = Pool.create();
		// bool.TryParse ignores case and surrounding whitespace; on text it cannot parse, the
		// setter leaves data_ unchanged.
		ptr.value = data;
		return ptr;
  }
  private JsonBool(){}
	public override JsonNodeType tag { get { return JsonNodeType.Boolean; }}
	public override bool isBoolean { get { return true; }}

	public override Enumerator GetEnumerator() { return new Enumerator (); }
	public override string value
	{
		get 
		{
			// Gives "True" or "False" in capitals, while writeToStringBuilder writes the lowercase
			// JSON literals.
			return data_.ToString();
		}
		set
		{ 
      bool val;
      if( bool.TryParse( value, out val ) )
      {
        data_ = val;
			}
		}
	}

	public override bool asBool
	{
		get { return data_; }
		set { data_ = value; }
	}

	internal override void writeToStringBuilder (StringBuilder stringBuilder, int indent, int indentIncrement, JsonTextMode mode)
	{
		stringBuilder.Append((data_) ? "true" : "false");
	}
	public override bool Equals (object obj)
	{
		if (obj == null) 
		{
			return false;
		}
		// Equal only to a boxed bool of the same value, so two JsonBool nodes never compare equal.
		return (obj is bool) && data_ == (bool)obj;
	}
	public override int GetHashCode ()
	{
		return data_.GetHashCode ();
	}

  public override void free()
  {
    // After this the instance can be handed out again by Create, so it should not be used further.
    data_ = false;
    Pool.free( this );
  }
}
}
