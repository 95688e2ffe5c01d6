/*
 * Groups path and name strings as compile-time constants: AssetPath values start at the Assets
 * folder, ResourcePath values are relative to Assets/Resources, and SceneName and PrefsKey hold
 * scene names and preference keys.
 */
namespace Braralio.ConstStrings
{
	//Assets 폴더 아래의 경로
	public static class AssetPath
	{
		//에셋 최상위 폴더
		public const	string		ASSET_FOLDER			= "Assets/Resources";

		//데이터 저장소 폴더
		public const	string		DATA_FOLDER				= "Assets/Resources/Data"; 
	}

	//Resources 폴더 아래의 경로
	public static class ResourcePath
	{
		//아틀라스 폴더
		public const	string		ATLAS_FOLDER					= "Atlas";
		/// <summary>
		/// Subfolders repeat the ATLAS_FOLDER prefix literally rather than building on it.
		/// </summary>
		public const	string		ATLAS_CHARACTER_FOLDER			= "Atlas/Character"; 
		public const	string		ATLAS_FURNITURE_FOLDER			= "Atlas/Furniture"; 
		public const	string		ATLAS_USE_FOLDER				= "Atlas/Use"; 
		public const	string		ATLAS_COMMON_FOLDER				= "Atlas/Common"; 

		//프리팹 폴더
		public const	string		PREFAB_FOLDER					= "Prefabs";
		/// <summary>
		/// Same value as PREFAB_FOLDER, so furniture prefabs resolve to the top prefab folder.
		/// </summary>
		public const	string		PREFAB_FURNITURE_FOLDER			= "Prefabs"; 
		public const	string		PREFAB_FURNITURE_DEFAULT_FOLDER = "Prefabs/def"; 
		public const	string		PREFAB_CAT_FOLDER				= "Prefabs/Cat";

		//테이블 폴더
		public const	string		DATA_FOLDER				= "Data"; 

		//폰트 폴더
		public const	string		FONT_FOLDER				= "Locale/Font"; 

		//타이틀 폴더
		public const	string		TITLE_FOLDER			= "Locale/Title"; 

		//계정 저장 폴더/파일
		public const	string		ACCOUNT_FOLDER			= "AccountInfo"; 
		public const	string		LOCAL_ACCOUNT_FOLDER	= "Local"; 
		/// <summary>
		/// Spells out ACCOUNT_FOLDER/LOCAL_ACCOUNT_FOLDER/AccountSetting as one literal, so
		/// renaming either folder means changing this string too.
		/// </summary>
		public const	string		ACCOUNT_SETTING			= "AccountInfo/Local/AccountSetting"; 

	}

	public static class SceneName
	{
		public const	string		LOADING			= "Loading"; 
		public const	string		LOBBY			= "Lobby"; 
		public const	string		ROOM			= "Room"; 
	}

	public static class PrefsKey
	{
		public const	string		ACCOUNT			= "Account"; 
		public const	string		CONFIG			= "Config"; 
	}
}
