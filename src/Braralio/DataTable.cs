/*
 * Interfaces for table loading: ILoader exposes one array per data table plus a single
 * CommonTable, ILoadableTable gives a table its path, and IDataForFind and IDataForWhere give a
 * row a key or group key.
 */
using UnityEngine;

namespace Braralio
{
	public interface ILoader
	{
		CatData[]			cat				{ get; }
		LevelUpData[]		levelUp			{ get; }
		ItemData[]			item			{ get; }
		ProductData[]		product			{ get; }
		JobData[]			job				{ get; }
		CatStateData[]		catState		{ get; }
		MemoData[]			memoz			{ get; }
		EventData[]			eventz			{ get; }
		MileageData[]		mileagez		{ get; }
		AchieveData[]		achievez		{ get; }
		NpcSpeakData[]		npcSpeakz		{ get; }
		LocaleData[]		localez			{ get; }
		CommonTable			commonTable		{ get; }
	}

	//기본 인터페이스
	public interface ILoadableTable
	{
		string					path			{ get; }
	}

	public interface IDataForFind<T>
	{
		T						key				{ get; }
	}

	public interface IDataForWhere<T>
	{
		T						groupKey		{ get; }
	}
}
