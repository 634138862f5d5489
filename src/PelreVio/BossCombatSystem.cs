/*
 * Holds a boss's scripted combat sequence: a table of sub-tables, each an ordered array of nodes
 * giving a delay, a spell id and a road index, which Boss plays back node by node. The table is
 * read from a TextAsset's bytes with BinaryFormatter. A binder limits deserialization to the table
 * and node types and throws on any other type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PelreVio
{
	[System.Serializable]
	public struct BossCombatNode
	{
		public float delay;
		public int spellID;
		public int roadIndex;

		public BossCombatNode(float _delay, int _spellID, int _roadIndex)
		{
			delay = _delay;
			spellID = _spellID;
			roadIndex = _roadIndex;
		}
	}
	[System.Serializable]
	public class BossCombatTable
	{
		public BossCombatNode[][] combatNodes;

		public BossCombatTable()
		{
			// An empty outer array, so a new table has zero sub-tables rather than null.
			combatNodes = new BossCombatNode[0][];
		}

		public static BossCombatTable InitFromTextAssets(TextAsset _txt)
		{
			BossCombatTable table = null;

			using (System.IO.MemoryStream mem = new System.IO.MemoryStream(_txt.bytes))
			{
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter fm
										= new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				fm.Binder = new CombatTableBinder();

				table = (BossCombatTable)fm.Deserialize(mem);
				mem.Close();
			}
			return table;
		}

		/// <summary>
		/// Returns the stored sub-table array itself; an out-of-range index throws
		/// IndexOutOfRangeException.
		/// </summary>
		public BossCombatNode[] this[int _index]
		{
			get{return combatNodes[_index];}
		}

		private sealed class CombatTableBinder : SerializationBinder
		{
			private static readonly Dictionary<string, System.Type> allowedTypes = new Dictionary<string, System.Type>()
			{
				{ typeof(BossCombatTable).FullName, typeof(BossCombatTable) },
				{ typeof(BossCombatNode).FullName, typeof(BossCombatNode) },
				{ typeof(BossCombatNode[]).FullName, typeof(BossCombatNode[]) },
				{ typeof(BossCombatNode[][]).FullName, typeof(BossCombatNode[][]) },
			};

			/// <summary>
			/// Matches on the full type name only and ignores assemblyName, so a listed name binds
			/// whatever assembly the stream records.
			/// </summary>
			public override System.Type BindToType(string assemblyName, string typeName)
			{
				System.Type type;
				if (typeName != null && allowedTypes.TryGetValue(typeName, out type))
				{
					return type;
				}
				throw new SerializationException("Unexpected type in combat table: " + typeName);
			}
		}
	}

}
