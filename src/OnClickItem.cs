/// <summary>
/// A list row was clicked; key names the row.
/// </summary>
public delegate void OnClickItem(int key);
