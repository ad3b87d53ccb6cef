namespace EvtaDor.Others
{
	#region class RandomCollection ===================================================================================
	/// <summary>
	/// Gives random items of Source. With eachOnce, every item comes once in random order before
	/// any item repeats.
	/// </summary>
	public class RandomCollection<T>
	{
		private readonly bool eachOnce;
		private readonly List<T> left = new();
		private static readonly Random random = new();

		public RandomCollection(bool eachOnce)
		{
			this.eachOnce = eachOnce;
		}

		public List<T> Source { get; set; } = new();

		public void AddToSourceList(T item)
		{
			Source.Add(item);
			left.Add(item);
		}

		public T Next()
		{
			if (!eachOnce) return Source[random.Next(Source.Count)];
			if (left.Count == 0) left.AddRange(Source);
			int pos = random.Next(left.Count);
			T item = left[pos];
			left.RemoveAt(pos);
			return item;
		}
	}
	#endregion
}
