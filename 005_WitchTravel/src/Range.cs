using System;


namespace WitchTravel
{
	/// <summary>
	/// 数値の順番
	/// </summary>
	public sealed class Range
	{
		public readonly int Min;
		public readonly int Max;

		
		public int GetNumber(int num)
		{
			// No bounds check is done: GetNumber(0) is Min, and a num of Count or more returns an
			// index that belongs to the next range.
			return this.Min + num;
		}


		/// <summary>
		/// 個数
		/// </summary>
		/// <value>個数</value>
		public int Count
		{
			// Max is exclusive; for example Range(3, 29) covers 3..28, which is 26 entries.
			get { return this.Max - this.Min; }
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="WitchTravel.Range"/> class.
		/// </summary>
		/// <param name="min">最小値</param>
		/// <param name="max">最大値</param>
		public Range(int min, int max)
		{
			if (max < min)
			{
				throw new ArgumentException("引数maxの数値が、引数minの数値より小さいです");
			}

			this.Min = min;
			this.Max = max;
		}
	}
}
