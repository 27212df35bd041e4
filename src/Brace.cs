namespace CampaignGenerator
{
    //tracks open/close brackets in a file
	public struct Brace
	{
		/// <summary>
		/// Zero-based index into the file's line array, plus the character offset within that line.
		/// </summary>
		public int line;
		public int pos;
		public bool open;

		public Brace( int Line, int Pos, bool Open )
		{
			line = Line;
			pos = Pos;
			open = Open;
		}
	}
}
