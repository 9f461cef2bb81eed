using System;

/// <summary>
/// A link from the NavNode that lists it (from, set by that node) to another node, shown there by
/// a MetaArrow.
/// </summary>
[Serializable]
public class NavNodeConnection
{
	[NonSerialized]
	public NavNode from;
	public NavNode to;
	public MetaArrow arrow;
}
