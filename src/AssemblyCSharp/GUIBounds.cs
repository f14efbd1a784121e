namespace AssemblyCSharp
{
	/// <summary>
	/// One layout cell: its place in the atlas and its size, in design pixels; the default is the
	/// all-zero rect that an unknown name gives.
	/// </summary>
	public struct GUIBounds
	{
		public int Left;
		public int Top;
		public int Width;
		public int Height;
	}
}
