/// <summary>
/// Holds one shared string constant, MASKED_NODE.
/// </summary>
public class TagsIndexData
{
	public const string MASKED_NODE = "MaskedNode";

    
}
