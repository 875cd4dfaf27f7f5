/*
 * Holds a static catalogue of twenty kadai definitions, each a plain record of id, name, category,
 * rarity, drop rate, completion experience, difficulty, bonus type, bonus amount and description.
 * The list is built lazily: the first read of kadaiInfoList calls CreateFakeData, and GetInfo
 * reads through that property, so callers do not have to initialise anything first. Entries come
 * in four blocks of five, each covering the pass, dribble, shoot, defence and physical bonus types
 * in that order, and every numeric field in an entry follows from its rarity.
 */
using UnityEngine;
using Torravan;

namespace KadaiMenu
{
	/// <summary>
	/// Fields are public and every reader gets the same shared entry objects, so a field changed
	/// through one reference is changed for all readers.
	/// </summary>
	public class KadaiInfo
	{
		/// <summary>
		/// Unique within the list: assigned 1 to 20 in insertion order, so an entry's id equals its
		/// list index plus one, and GetInfo uses it as the lookup key.
		/// </summary>
		public int		id;
		public string	name;
		public string	category;
		/// <summary>
		/// Takes 1, 2 or 3 here; dropRate, completeExp, difficulty and bonusParam are all set from
		/// it, as the rarity blocks in CreateFakeData show.
		/// </summary>
		public int		rarity;
		public int		dropRate;
		public int		completeExp;
		public int		difficulty;
		/// <summary>
		/// One of pass, dribble, shoot, defence or physical, and always paired with the same
		/// category string in the entries below.
		/// </summary>
		public string	bonusType;
		/// <summary>
		/// Equals 2 × rarity + 1 in every entry, giving 3, 5 or 7.
		/// </summary>
		public int		bonusParam;
		public string	description;

		/// <summary>
		/// Backing store for kadaiInfoList; stays null until that property is first read or
		/// CreateFakeData is called directly.
		/// </summary>
		private static System.Collections.Generic.List<KadaiInfo>	_kadaiInfoList	= null;
		
		public static System.Collections.Generic.List<KadaiInfo>	kadaiInfoList {
			get	{
				// Builds the list on first access; after that the same list object is returned on
				// every read.
				if (_kadaiInfoList == null)
					CreateFakeData();
				return _kadaiInfoList;
			}
		}
		
		/// <summary>
		/// Returns the first entry whose id matches, or null when none does, for example for 0 or
		/// 21; the scan is linear over all entries.
		/// </summary>
		public static KadaiInfo GetInfo(int id)
		{
			System.Collections.Generic.List<KadaiInfo>	infoList = kadaiInfoList;
			for (int i = 0; i < infoList.Count; i++)
				if (infoList[i].id == id)
					return infoList[i];
			return null;
		}

		/// <summary>
		/// Assigns a brand new list instead of appending, so calling it again discards earlier
		/// entries, while lists already handed out still refer to the old object.
		/// </summary>
		public static void	CreateFakeData()
		{
			_kadaiInfoList = new System.Collections.Generic.List<KadaiInfo>();

			// Running id counter, incremented after each Add so ids stay consecutive; inserting an
			// entry in the middle shifts the id of every later entry.
			int		kadaiId	= 1;
			KadaiInfo	ki;
			
			// First block, rarity 2: dropRate 20, completeExp 200, difficulty 30, bonusParam 5.
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "クロス";
			ki.category			= "パス";
			ki.rarity			= 2;
			ki.dropRate			= 20;
			ki.completeExp		= 200;
			ki.difficulty		= 30;
			ki.bonusType		= "pass";
			ki.bonusParam		= 5;
			// In every entry the description is the same string as the name.
			ki.description		= "クロス";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "ボールキープ";
			ki.category			= "ドリブル";
			ki.rarity			= 2;
			ki.dropRate			= 20;
			ki.completeExp		= 200;
			ki.difficulty		= 30;
			ki.bonusType		= "dribble";
			ki.bonusParam		= 5;
			ki.description		= "ボールキープ";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "ダイレクトシュート";
			ki.category			= "シュート";
			ki.rarity			= 2;
			ki.dropRate			= 20;
			ki.completeExp		= 200;
			ki.difficulty		= 30;
			ki.bonusType		= "shoot";
			ki.bonusParam		= 5;
			ki.description		= "ダイレクトシュート";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "パスカット";
			ki.category			= "ディフェンス";
			ki.rarity			= 2;
			ki.dropRate			= 20;
			ki.completeExp		= 200;
			ki.difficulty		= 30;
			ki.bonusType		= "defence";
			ki.bonusParam		= 5;
			ki.description		= "パスカット";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "スライディングタックル";
			ki.category			= "フィジカル";
			ki.rarity			= 2;
			ki.dropRate			= 20;
			ki.completeExp		= 200;
			ki.difficulty		= 30;
			ki.bonusType		= "physical";
			ki.bonusParam		= 5;
			ki.description		= "スライディングタックル";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			// Rarity 1 block: dropRate 30, completeExp 100, difficulty 10, bonusParam 3, matching
			// 40 − 10 × rarity, 100 × rarity, 20 × rarity − 10 and 2 × rarity + 1.
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "ミドルパス";
			ki.category			= "パス";
			ki.rarity			= 1;
			ki.dropRate			= 30;
			ki.completeExp		= 100;
			ki.difficulty		= 10;
			ki.bonusType		= "pass";
			ki.bonusParam		= 3;
			ki.description		= "ミドルパス";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "ドリブルスピード";
			ki.category			= "ドリブル";
			ki.rarity			= 1;
			ki.dropRate			= 30;
			ki.completeExp		= 100;
			ki.difficulty		= 10;
			ki.bonusType		= "dribble";
			ki.bonusParam		= 3;
			ki.description		= "ドリブルスピード";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "ミドルシュート";
			ki.category			= "シュート";
			ki.rarity			= 1;
			ki.dropRate			= 30;
			ki.completeExp		= 100;
			ki.difficulty		= 10;
			ki.bonusType		= "shoot";
			ki.bonusParam		= 3;
			ki.description		= "ミドルシュート";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "ディフェンススピード";
			ki.category			= "ディフェンス";
			ki.rarity			= 1;
			ki.dropRate			= 30;
			ki.completeExp		= 100;
			ki.difficulty		= 10;
			ki.bonusType		= "defence";
			ki.bonusParam		= 3;
			ki.description		= "ディフェンススピード";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "タックル";
			ki.category			= "フィジカル";
			ki.rarity			= 1;
			ki.dropRate			= 30;
			ki.completeExp		= 100;
			ki.difficulty		= 10;
			ki.bonusType		= "physical";
			ki.bonusParam		= 3;
			ki.description		= "タックル";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			// Rarity 3 block: by the same formulas dropRate 10, completeExp 300, difficulty 50,
			// bonusParam 7, so rarer entries drop less often but give more.
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "スルーパス";
			ki.category			= "パス";
			ki.rarity			= 3;
			ki.dropRate			= 10;
			ki.completeExp		= 300;
			ki.difficulty		= 50;
			ki.bonusType		= "pass";
			ki.bonusParam		= 7;
			ki.description		= "スルーパス";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "フェイント";
			ki.category			= "ドリブル";
			ki.rarity			= 3;
			ki.dropRate			= 10;
			ki.completeExp		= 300;
			ki.difficulty		= 50;
			ki.bonusType		= "dribble";
			ki.bonusParam		= 7;
			ki.description		= "フェイント";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "ロングシュート";
			ki.category			= "シュート";
			ki.rarity			= 3;
			ki.dropRate			= 10;
			ki.completeExp		= 300;
			ki.difficulty		= 50;
			ki.bonusType		= "shoot";
			ki.bonusParam		= 7;
			ki.description		= "ロングシュート";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "危機察知";
			ki.category			= "ディフェンス";
			ki.rarity			= 3;
			ki.dropRate			= 10;
			ki.completeExp		= 300;
			ki.difficulty		= 50;
			ki.bonusType		= "defence";
			ki.bonusParam		= 7;
			ki.description		= "危機察知";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "GKセービング";
			ki.category			= "フィジカル";
			ki.rarity			= 3;
			ki.dropRate			= 10;
			ki.completeExp		= 300;
			ki.difficulty		= 50;
			ki.bonusType		= "physical";
			ki.bonusParam		= 7;
			ki.description		= "GKセービング";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			// Second rarity 2 block, ids 16 to 20, repeating the first block's numbers under
			// different names.
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "ワンツーパス";
			ki.category			= "パス";
			ki.rarity			= 2;
			ki.dropRate			= 20;
			ki.completeExp		= 200;
			ki.difficulty		= 30;
			ki.bonusType		= "pass";
			ki.bonusParam		= 5;
			ki.description		= "ワンツーパス";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "ドリブル精度";
			ki.category			= "ドリブル";
			ki.rarity			= 2;
			ki.dropRate			= 20;
			ki.completeExp		= 200;
			ki.difficulty		= 30;
			ki.bonusType		= "dribble";
			ki.bonusParam		= 5;
			ki.description		= "ドリブル精度";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "ループシュート";
			ki.category			= "シュート";
			ki.rarity			= 2;
			ki.dropRate			= 20;
			ki.completeExp		= 200;
			ki.difficulty		= 30;
			ki.bonusType		= "shoot";
			ki.bonusParam		= 5;
			ki.description		= "ループシュート";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "マーク";
			ki.category			= "ディフェンス";
			ki.rarity			= 2;
			ki.dropRate			= 20;
			ki.completeExp		= 200;
			ki.difficulty		= 30;
			ki.bonusType		= "defence";
			ki.bonusParam		= 5;
			ki.description		= "マーク";
			_kadaiInfoList.Add(ki);
			kadaiId++;
			
			ki = new KadaiInfo();
			ki.id				= kadaiId;
			ki.name				= "GKパンチング";
			ki.category			= "フィジカル";
			ki.rarity			= 2;
			ki.dropRate			= 20;
			ki.completeExp		= 200;
			ki.difficulty		= 30;
			ki.bonusType		= "physical";
			ki.bonusParam		= 5;
			ki.description		= "GKパンチング";
			_kadaiInfoList.Add(ki);
			// After the last entry kadaiId is 21, one past the highest id in use.
			kadaiId++;
		}
	}
}
