using UnityEngine;
namespace CatGame
{
	/// <summary>
	/// Serialized as part of PlayerData, so field renames change the saved format.
	/// </summary>
	[System.Serializable]
	public class Entity
	{
		/// <summary>
		/// 编号
		/// </summary>
		public int id;

		/// <summary>
		/// 等级
		/// </summary>
		public int level;

		/// <summary>
		/// 介绍图片
		/// </summary>
		public string icon;

		/// <summary>
		/// 介绍
		/// </summary>
		public string describe;

		/// <summary>
		/// 走路速度
		/// </summary>
		public float speed;
		/// <summary>
		/// 格子ID
		/// </summary>
		public int gridId;
		/// <summary>
		/// 购买需要钱
		/// </summary>
		public int buyingPrice;
		/// <summary>
		/// 出售钱
		/// </summary>
		public int exitPrice;
		/// <summary>
		/// Shallow copy; all fields are value types or strings so the copy shares nothing mutable.
		/// </summary>
		internal Entity Clone()
		{
			return this.MemberwiseClone() as Entity;
		}
	}
}
