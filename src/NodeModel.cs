// NodeModel.cs

using UnityEngine;
using System;


/// <summary>
/// Builds the label for a script node: the node's display name, its current value and its output
/// type, all upper-cased. The value is read through ImplNode, and the type comes from the Output
/// connector, so both must be set before Text is read. Vector values become three shrunk lines, one
/// per component, and scalars become one. Non-whole numbers are rounded to one decimal place.
/// </summary>
public class NodeModel : MonoBehaviour
{
	public string Name { get; set; }
	public string Type { get { return Output.Type; } }

	private Transform[] inputs = new Transform[ 0 ];
	public Transform[] Inputs { get { return inputs; } set { inputs = value; } }

	private Transform[] outputs = new Transform[ 0 ];
	public Transform[] Outputs { get { return outputs; } set { outputs = value; } }

	public NodeImpl ImplNode { get; set; }
	public DraggerModel Output { get; set; }
	public DropperModel[] Input { get; set; }

	public string Text
	{
		get
		{
			return Show();
		}
	}

	// Shrinks text size.
	private string Shrink( string input )
	{
		return "<size=32>" + input + "</size>";
	}

	// Truncates value to one decimal place.
	private string ToOneDecimalPlace( string val )
	{
		// Parsing uses the invariant culture, so a dot is expected as the decimal separator.
		float x = float.Parse( val, System.Globalization.CultureInfo.InvariantCulture );
		// The "0.0" format rounds rather than cuts, so 2.46 gives "2.5", while 3 stays "3".
		if ( x - ( int )x != 0.0f )
			return x.ToString( "0.0", System.Globalization.CultureInfo.InvariantCulture );
		else
			return x.ToString( System.Globalization.CultureInfo.InvariantCulture );
	}

	// Returns debug string representing the value of the script node.
	// Truncates decimal places for values that are not integers.
	private string Show()
	{
		Script.Node node = ImplNode.Node;
		string val = node.HasValue ? node.Value.ToString() : string.Empty;
		// An empty output connector or a "null" value shows as a blank line.
		if ( Output.Empty || val == "null" )
		{
			val = string.Empty;
		}
		else
		{
			val = val.Replace( " (UnityEngine.Transform)", string.Empty );
		}

		if ( val.Contains( "(" ) )
		{
			// Vector value.
			string x = val.Substring( 1, val.IndexOf( ',' ) - 1 );
			// For "(1.0, 2.5, 3.0)", x is "1.0", y is "2.5" and z is "3.0". This slicing relies on
			// ", " separating the components.
			string y = val.Substring( val.IndexOf( ',' ) + 2, val.LastIndexOf( ',' ) - ( val.IndexOf( ',' ) + 2 ));
			string z = val.Substring( val.LastIndexOf( ',' ) + 2, val.IndexOf( ')' ) - ( val.LastIndexOf( ',' ) + 2 ) );

			x = ToOneDecimalPlace( x );
			y = ToOneDecimalPlace( y );
			z = ToOneDecimalPlace( z );

			val = Shrink( x ) + "\n" + Shrink( y ) + "\n" + Shrink( z );
		}
		else
		{
			// Scalar value.
			if ( val.Contains( "." ) )
			{
				val = ToOneDecimalPlace( val );
			}

			val = "\n" + Shrink( val ) + "\n";
		}

		// The rich-text size and italic tags are upper-cased along with the text.
		return ( Name + "\n" + val + "\n" + Shrink( "<i>" + Type + "</i>" ) ).ToUpper();
	}
}
