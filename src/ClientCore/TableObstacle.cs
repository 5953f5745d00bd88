/*
 * Table row describing one obstacle kind, including its hit points, filled column by column from a
 * serializer.
 */
namespace ClientCore
{
	public class TableObstacle : TableInterface
	{
		public int m_FoodAwardItemID;

		public int m_ID;

		public int m_ObstacleEffect;

		public int m_ObstacleHP;

		public int m_ObstacleLayer;

		public int m_ObstacleMatchEffect;

		public string m_ObstacleName;

		public string m_ObstaclePath;

		public int m_ObstaclePreload;

		public int m_ObstacleType;

		public TableObstacle()
		{
		}

		/// <summary>
		/// Fields are read positionally after the index, so reordering these calls shifts every
		/// later column into the wrong field.
		/// </summary>
		public override void MapData(ISerializer s)
		{
			this.m_ID = base.MapIndex(s);
			s.Parse(ref this.m_ObstaclePath);
			s.Parse(ref this.m_ObstacleName);
			s.Parse(ref this.m_ObstacleLayer);
			s.Parse(ref this.m_ObstacleHP);
			s.Parse(ref this.m_ObstacleType);
			s.Parse(ref this.m_ObstaclePreload);
			s.Parse(ref this.m_ObstacleEffect);
			s.Parse(ref this.m_ObstacleMatchEffect);
			s.Parse(ref this.m_FoodAwardItemID);
		}
	}
}
