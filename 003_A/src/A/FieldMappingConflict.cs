namespace A
{
	/// <summary>
	/// Value type: assignment copies it, so changes to a copy stay local.
	/// </summary>
	public struct FieldMappingConflict
	{
		public int Z;

		public string O;

		public int J;

		public FieldMappingConflict(int Z, string O, int J)
		{
			this.Z = Z;
			this.O = O;
			this.J = J;
		}
	}
}
