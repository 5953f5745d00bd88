/*
 * Picks which generation condition, if any, produces a new piece at a grid. Conditions are sorted
 * by descending priority at construction and all start inactive. Setup must run before
 * GenerateElementPrototype, which takes the first active condition that is met and returns a
 * non-null piece.
 */
using System;
using System.Collections.Generic;
using ClientCore;

namespace ClientCore
{
	/// <summary>
	/// 棋子生成器
	/// </summary>
	public class PieceGenerator
	{
		private List<IGenerateCondition> _generateConditions;
		private List<bool> _conditionActive = new List<bool>();

		public PieceGenerator(List<IGenerateCondition> geneCondtions)
		{
			_generateConditions = geneCondtions;
			// The sort reorders the caller's own list in place, putting higher priority first.
			_generateConditions.Sort(new Comparison<IGenerateCondition>((a,b) =>{return b.priority - a.priority;}));
			for (int i = 0; i < _generateConditions.Count; i++)
			{
				_conditionActive.Add(false);
			}
		}

		// create piece according to conditions
		public BasePiece GenerateElementPrototype(Grid pos)
		{
			for (int i = 0; i < _generateConditions.Count; i++)
			{
				var genCondtion = _generateConditions[i];
				// IsConditionMet runs only for active conditions, and a met condition that yields
				// null lets lower priorities try.
				if (_conditionActive[i] && genCondtion.IsConditionMet())
				{
					var res = genCondtion.GenerateElementPrototype(pos);
					if (res != null)
					{
						return res;
					}
				}
			}
			return null;
		}

		public void Setup()
		{
			for (int i = 0; i < _generateConditions.Count; i++)
			{
				var genCondition = _generateConditions[i];
	            bool res= genCondition.Setup();
	            _conditionActive[i] = res;
			}
		}
	}
}
