/// <summary>
/// Names hidden-object sizes from small to large; the order matters, as an item fits any location
/// of its own size or larger.
/// </summary>
public enum HiddenObjectSizeId
{
	Small,
	Medium,
	Large
}
