/*
 * Holds booty prize records: a base class with one integer value, three subclasses, a list that
 * tracks which candidate prize was picked, and a wrapper that ties one prize to an entity for
 * saving. Saving writes fields through a BinaryFormatter in a fixed order, and loading must read
 * them back in that same order. EntityBootyPrize writes the prize's type name ahead of the prize's
 * own fields, so that LoadData can create the matching subclass and then let that subclass read
 * its fields.
 */
namespace ZalroTia.HereBeDragons.Data.Booty
{
	/// <summary>
	/// Saves only the prize value. Subclasses that add fields override both save and load and call
	/// base first, so the value always comes first in the stream.
	/// </summary>
	public class BaseBootyPrize : global::Evsalor.Serialize.IDataSerializable
	{
		protected int _prizeValue;
		public BaseBootyPrize(int newPrizeValue)
		{
			_prizeValue = newPrizeValue;
		}
		/// <summary>
		/// Leaves the value at 0. EntityBootyPrize creates instances this way before LoadData fills
		/// them.
		/// </summary>
		public BaseBootyPrize()
		{
		}
		public int PrizeValue
		{
			get { return _prizeValue; }
		}
		public virtual void SaveData(global::System.IO.Stream stream, global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter)
		{
			bformatter.Serialize(stream, _prizeValue);
		}
		public virtual void LoadData(global::System.IO.Stream stream, global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter)
		{
			_prizeValue = (int)bformatter.Deserialize(stream);
		}
	}
	/// <summary>
	/// Holds the candidate prizes for one target entity and the index of the chosen one. An index
	/// of -1 means no prize has been chosen yet.
	/// </summary>
	public class BootyPrizeList
	{
		private global::ZalroTia.HereBeDragons.Data.Kind.KindID _kindID;
		private int _targetEntityIndex;
		private global::System.Collections.Generic.List<global::ZalroTia.HereBeDragons.Data.Booty.BaseBootyPrize> _baseBootyPrizes = new global::System.Collections.Generic.List<global::ZalroTia.HereBeDragons.Data.Booty.BaseBootyPrize>();
		private int _choosenBootyPrizeIndex = -1;
		/// <summary>
		/// Keeps the caller's list reference rather than a copy, so later changes made through
		/// either reference are shared.
		/// </summary>
		public BootyPrizeList(global::System.Collections.Generic.List<global::ZalroTia.HereBeDragons.Data.Booty.BaseBootyPrize> newBootyPrizes)
		{
			_baseBootyPrizes = newBootyPrizes;
		}
		public global::ZalroTia.HereBeDragons.Data.Booty.BaseBootyPrize ChoosenBootyPrize
		{
			get
			{
				// Any negative index yields null. An index at or past the list's Count throws from
				// the list indexer instead.
				if (_choosenBootyPrizeIndex < 0)
				{
					return null;
				}
				return _baseBootyPrizes[_choosenBootyPrizeIndex];
			}
		}
		public int TargetEntityIndex
		{
			get { return _targetEntityIndex; }
			set { _targetEntityIndex = value; }
		}
		public global::ZalroTia.HereBeDragons.Data.Kind.KindID KindId
		{
			get { return _kindID; }
			set { _kindID = value; }
		}
		public global::System.Collections.Generic.List<global::ZalroTia.HereBeDragons.Data.Booty.BaseBootyPrize> BaseBootyPrizes
		{
			get { return _baseBootyPrizes; }
		}
		public int ChoosenBootyPrizeIndex
		{
			get { return _choosenBootyPrizeIndex; }
			set { _choosenBootyPrizeIndex = value; }
		}
	}
	/// <summary>
	/// Pairs a prize with the kind and index of the entity that receives it, and is the unit that
	/// is written to and read from a stream.
	/// </summary>
	public class EntityBootyPrize : global::Evsalor.Serialize.IDataSerializable
	{
		private global::ZalroTia.HereBeDragons.Data.Booty.BaseBootyPrize _bootyPrize;
		private global::ZalroTia.HereBeDragons.Data.Kind.KindID _kindId;
		private int _entityIndex;
		public EntityBootyPrize()
		{
			_bootyPrize = new global::ZalroTia.HereBeDragons.Data.Booty.BaseBootyPrize();
		}
		public int EntityIndex
		{
			get { return _entityIndex; }
			set { _entityIndex = value; }
		}
		public global::ZalroTia.HereBeDragons.Data.Kind.KindID KindId
		{
			get { return _kindId; }
			set { _kindId = value; }
		}
		public global::ZalroTia.HereBeDragons.Data.Booty.BaseBootyPrize BootyPrize
		{
			get { return _bootyPrize; }
			set { _bootyPrize = value; }
		}
		public void SaveData(global::System.IO.Stream stream, global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter)
		{
			bformatter.Serialize(stream, _kindId);
			bformatter.Serialize(stream, _entityIndex);
			// The assembly-qualified name lets LoadData resolve the exact runtime type. It must be
			// written before the prize's own fields.
			bformatter.Serialize(stream, _bootyPrize.GetType().AssemblyQualifiedName);
			_bootyPrize.SaveData(stream, bformatter);
		}
		public void LoadData(global::System.IO.Stream stream, global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter)
		{
			_kindId = (global::ZalroTia.HereBeDragons.Data.Kind.KindID)bformatter.Deserialize(stream);
			_entityIndex = (int)bformatter.Deserialize(stream);
			// Only StatsBootyPrize and HPBootyPrize get a fresh instance. For any other resolved
			// type the existing instance is kept, and it reads back just the value.
			global::System.Type prizeType = global::System.Type.GetType((string)bformatter.Deserialize(stream));
			if (prizeType == typeof(global::ZalroTia.HereBeDragons.Data.Booty.StatsBootyPrize))
			{
				_bootyPrize = new global::ZalroTia.HereBeDragons.Data.Booty.StatsBootyPrize();
			}
			else if (prizeType == typeof(global::ZalroTia.HereBeDragons.Data.Booty.HPBootyPrize))
			{
				_bootyPrize = new global::ZalroTia.HereBeDragons.Data.Booty.HPBootyPrize();
			}
			// This runs after the instance is chosen, so the chosen subclass's override consumes
			// any extra fields it wrote.
			_bootyPrize.LoadData(stream, bformatter);
		}
	}
	public class HPBootyPrize : global::ZalroTia.HereBeDragons.Data.Booty.BaseBootyPrize
	{
		public HPBootyPrize(int prizeValue) : base(prizeValue)
		{
		}
		public HPBootyPrize()
		{
		}
	}
	public class MaxHealthBootyPrize : global::ZalroTia.HereBeDragons.Data.Booty.BaseBootyPrize
	{
		private int _minPrizeValue;
		private int _maxPrizeValue;
		/// <summary>
		/// The base value set from maxPrizeValue is then replaced by a random draw. Integer
		/// Random.Range excludes the maximum, so 10 and 20 give a value from 10 to 19.
		/// </summary>
		public MaxHealthBootyPrize(int minPrizeValue, int maxPrizeValue) : base(maxPrizeValue)
		{
			_minPrizeValue = minPrizeValue;
			_maxPrizeValue = maxPrizeValue;
			int randomValue = global::UnityEngine.Random.Range(minPrizeValue, maxPrizeValue);
			_prizeValue = randomValue;
		}
		public int MinPrizeValue
		{
			get { return _minPrizeValue; }
		}
		public int MaxPrizeValue
		{
			get { return _maxPrizeValue; }
		}
	}
	public class StatsBootyPrize : global::ZalroTia.HereBeDragons.Data.Booty.BaseBootyPrize
	{
		private bool _isAttack;
		public StatsBootyPrize(int newPrizeValue, bool newIsAttack) : base(newPrizeValue)
		{
			_isAttack = newIsAttack;
		}
		public StatsBootyPrize()
		{
		}
		public bool IsAttack
		{
			get { return _isAttack; }
		}
		/// <summary>
		/// Writes the value and then the flag. LoadData reads them back in this same order.
		/// </summary>
		public override void SaveData(global::System.IO.Stream stream, global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter)
		{
			base.SaveData(stream, bformatter);
			bformatter.Serialize(stream, _isAttack);
		}
		public override void LoadData(global::System.IO.Stream stream, global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter)
		{
			base.LoadData(stream, bformatter);
			_isAttack = (bool)bformatter.Deserialize(stream);
		}
	}
}
