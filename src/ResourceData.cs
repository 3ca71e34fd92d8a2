/*
 * Gathers the string locations of the program's loadable assets, plus one table pairing each sound
 * identifier with its clip data, so callers name assets through these members instead of repeating
 * literals. Almost every path is relative to a Resources folder and has no file extension, which
 * is the form Resources.Load takes; GAME_DATA_FULL_PATH alone carries the Assets/Resources prefix.
 * The strings are compile-time constants that share no state and can be read in any order, while
 * SOUND_PATH is built once during type initialisation. Paths ending in a slash are shaped so a
 * name can be appended directly; the rest name a single asset or folder as written.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Has no instance state: every member is either a const string or the static SOUND_PATH table, so
/// members are read through the type name and creating an instance gives nothing extra.
/// </summary>
public class ResourceData {

	//SYSTEM
	public const string MAIN_SYSTEM_PREFAB = "RuntimePrefabs/GameAssets/SystemManager";
	
	//HUD
	public const string MAIN_HUD_PREFAB = "RuntimePrefabs/GameAssets/Main HUD";
	/// <summary>
	/// Sits in the same GameAssets folder as the system and HUD prefabs; the last segment is the
	/// prefab's name, space included, and must match the asset's name character for character or a
	/// Resources.Load with this path returns null.
	/// </summary>
	public const string MAIN_NOTIFICATIONS_PREFAB = "RuntimePrefabs/GameAssets/Main Notification";
	/// <summary>
	/// Like the other GameAssets entries, this names the prefab without an extension; moving the
	/// asset out of a Resources folder or renaming it leaves the string pointing at nothing.
	/// </summary>
	public const string MAIN_PLUGINS_PREFAB = "RuntimePrefabs/GameAssets/Plugins";
	
	/// <summary>
	/// The last segment repeats the folder name, so this is the GameAssets prefab inside the
	/// GameAssets folder, not the folder itself.
	/// </summary>
	public const string GAME_ASSETS_PREFAB = "RuntimePrefabs/GameAssets/GameAssets";
	
	//UI
	public const string LEVEL_MENU_PREFAB = "RuntimePrefabs/UI/Level Menu";
	/// <summary>
	/// Names in this UI block mix spaced and unspaced spellings (compare the level menu entry just
	/// above with this one), so each string has to be copied from the asset's actual name rather
	/// than derived from the constant's identifier.
	/// </summary>
	public const string ARENA_MENU_PREFAB = "RuntimePrefabs/UI/ArenaMenu";
	/// <summary>
	/// The file segment is CommonGameUI, not the constant's own wording, which shows again that the
	/// identifiers and the asset names are kept independently.
	/// </summary>
	public const string GAME_UI_PREFAB = "RuntimePrefabs/UI/CommonGameUI";
	/// <summary>
	/// Distinct from ARENA_MENU_PREFAB: both live in the UI folder and begin with Arena, but they
	/// point at two separate prefabs.
	/// </summary>
	public const string ARENA_LIST_MENU_PREFAB = "RuntimePrefabs/UI/ArenaListMenu";
	/// <summary>
	/// Shares the flat UI folder with every other menu here, so each menu needs a file name no
	/// other prefab in that folder uses.
	/// </summary>
	public const string DAILY_REWARD_MENU_PREFAB = "RuntimePrefabs/UI/DailyRewardMenu";
	/// <summary>
	/// The file is SkinMenu, singular, while the identifier says SKINS; only the string has to
	/// match the asset.
	/// </summary>
	public const string SKINS_MENU_PREFAB = "RuntimePrefabs/UI/SkinMenu";
	/// <summary>
	/// The file segment contains a space; Resources paths take it as is, with no escaping.
	/// </summary>
	public const string SOCIAL_POPUP_PREFAB = "RuntimePrefabs/UI/Social Popup";
	/// <summary>
	/// Differs from SOCIAL_POPUP_PREFAB only by its final word, so the two remain separate prefabs
	/// with separate names.
	/// </summary>
	public const string SOCIAL_POPUP_SIMPLE_PREFAB = "RuntimePrefabs/UI/Social Popup Simple";
	/// <summary>
	/// An effect prefab kept in the UI folder alongside the menus rather than with the game assets.
	/// </summary>
	public const string PRIZE_EXPLOSION_PREFAB = "RuntimePrefabs/UI/PrizeExplosion";
	/// <summary>
	/// Another spaced file name; the space is part of the asset name that must be matched.
	/// </summary>
	public const string HIGHSCORE_POPUP_PREFAB = "RuntimePrefabs/UI/Highscore Popup";
	/// <summary>
	/// Although named as a HUD, this and SCORE_HUD_PREFAB live in the UI folder, whereas
	/// MAIN_HUD_PREFAB lives in GameAssets.
	/// </summary>
	public const string COMBO_HUD_PREFAB = "RuntimePrefabs/UI/ComboHUD";
	/// <summary>
	/// Paired with COMBO_HUD_PREFAB in the same folder with the same HUD suffix.
	/// </summary>
	public const string SCORE_HUD_PREFAB = "RuntimePrefabs/UI/ScoreHUD";
	
	//RESOURCE
	public const string LOADING_GENERIC_PREFAB = "RuntimePrefabs/Loading/LoadScreenBG Generic";
	
	/// <summary>
	/// Base folder of the game-data assets, written without a trailing slash; joining it to
	/// WAVES_DATA_TAG with a slash gives "RuntimePrefabs/GameData/WavesData", exactly
	/// WAVES_DATA_PREFAB, and the same join with NPCS_DATA_TAG gives NPCS_DATA_PATH.
	/// </summary>
	public const string GAME_DATA_PATH = "RuntimePrefabs/GameData";
	/// <summary>
	/// Repeats the GameData folder as literal text rather than building it from GAME_DATA_PATH, so
	/// renaming that folder means editing this string, NPCS_DATA_PATH and GAME_DATA_FULL_PATH too.
	/// </summary>
	public const string WAVES_DATA_PREFAB = "RuntimePrefabs/GameData/WavesData";
	/// <summary>
	/// The only path here that starts with Assets/Resources: it is project-relative, the form
	/// editor APIs such as AssetDatabase take, whereas Resources.Load would find nothing with this
	/// prefix. Removing "Assets/Resources/" from it yields GAME_DATA_PATH.
	/// </summary>
	public const string GAME_DATA_FULL_PATH = "Assets/Resources/RuntimePrefabs/GameData";
	/// <summary>
	/// Despite the PATH suffix this names one asset, not a folder; it equals GAME_DATA_PATH + "/" +
	/// NPCS_DATA_TAG. The double space before the equals sign is layout only.
	/// </summary>
	public const string NPCS_DATA_PATH  = "RuntimePrefabs/GameData/NPCsData";
	/// <summary>
	/// The four tag values are bare names with no folder; two of them match the last segment of
	/// WAVES_DATA_PREFAB and NPCS_DATA_PATH, so for those two the tag is the file name inside
	/// GAME_DATA_PATH.
	/// </summary>
	public const string LEVELS_DATA_TAG = "LevelsData";
	/// <summary>
	/// No full-path constant in this class ends in ArenasData, so this tag has no counterpart here
	/// to keep in step with.
	/// </summary>
	public const string ARENAS_DATA_TAG = "ArenasData";
	/// <summary>
	/// Must stay equal to the last segment of WAVES_DATA_PREFAB; changing one alone breaks the
	/// equality GAME_DATA_PATH + "/" + WAVES_DATA_TAG == WAVES_DATA_PREFAB.
	/// </summary>
	public const string WAVES_DATA_TAG = "WavesData";
	/// <summary>
	/// Same rule as the waves tag, against the last segment of NPCS_DATA_PATH.
	/// </summary>
	public const string NPCS_DATA_TAG = "NPCsData";
	/// <summary>
	/// Ends with a slash so a level name can be appended directly: LEVELS_LIBRARY + name gives
	/// "RuntimePrefabs/Levels/" followed by that name. It holds the same text as LEVEL_PREFAB and
	/// the same folder as LEVEL_LIBRARY_PATH.
	/// </summary>
	public const string LEVELS_LIBRARY = "RuntimePrefabs/Levels/";
	
	/// <summary>
	/// Same folder as LEVELS_LIBRARY but without the trailing slash, the form a folder argument
	/// such as Resources.LoadAll takes; appending a name to this one directly runs folder and name
	/// together, so "RuntimePrefabs/Levels" + "A" gives "RuntimePrefabs/LevelsA".
	/// </summary>
	public const string LEVEL_LIBRARY_PATH = "RuntimePrefabs/Levels";
	
	//ARENAS
	public const string ARENA_LIBRARY_PATH = "RuntimePrefabs/Arenas/ArenaLibrary/";	
	/// <summary>
	/// Both wave libraries sit under ArenaWavesLibrary and end with a slash, ready for a wave name
	/// to be appended; enemy and animal waves are kept in separate subfolders, so a name appended
	/// to one prefix is not found under the other.
	/// </summary>
	public const string ARENA_ENEMY_WAVES_LIBRARY_PATH = "RuntimePrefabs/Arenas/ArenaWavesLibrary/EnemyWaves/";	
	/// <summary>
	/// Shares every segment with ARENA_ENEMY_WAVES_LIBRARY_PATH except the last folder; keep the
	/// two parallel if the parent folder moves.
	/// </summary>
	public const string ARENA_ANIMAL_WAVES_LIBRARY_PATH = "RuntimePrefabs/Arenas/ArenaWavesLibrary/AnimalWaves/";	
	
	//TUTORIAL
	public const string TUTORIAL_PREFAB = "RuntimePrefabs/Tutorial/TutorialScreen";
	/// <summary>
	/// A second tutorial screen beside TUTORIAL_PREFAB in the same Tutorial folder.
	/// </summary>
	public const string MAP_TUTORIAL_PREFAB = "RuntimePrefabs/Tutorial/MapTutorialScreen";
	/// <summary>
	/// Grouped with the tutorial entries, yet its folder is UI, not Tutorial; the folder in the
	/// string, not the heading above it, decides where the asset must live.
	/// </summary>
	public const string DORRAVIA_MINI_NOTIF_PREFAB = "RuntimePrefabs/UI/DorraviaMiniNotification";
	/// <summary>
	/// Back in the Tutorial folder, like the two screens above.
	/// </summary>
	public const string STORYBOARD_BALLOON_PREFAB = "RuntimePrefabs/Tutorial/StoryboardBalloon";
	
	//LOGO
	public const string LOGO_PREFAB = "RuntimePrefabs/Intro/SmashTimeLogo";
	
	//MAPS
	public const string MAP0_GENERAL = "RuntimePrefabs/Maps/0Map_General";
	/// <summary>
	/// Map file names begin with a number running from 0 to 12 across this block, and pairs such as
	/// this one and MAP2_GREEN_FIELD2 differ only in that number, so the leading digits are what
	/// keep each path unique.
	/// </summary>
	public const string MAP1_GREEN_FIELD1 = "RuntimePrefabs/Maps/1Map_GreenField";
	/// <summary>
	/// The trailing 2 in the identifier and the leading 2 in the file coincide here, but from the
	/// next entry on the identifier's digit counts maps within a region while the file's digit
	/// counts maps overall.
	/// </summary>
	public const string MAP2_GREEN_FIELD2 = "RuntimePrefabs/Maps/2Map_GreenField";
	/// <summary>
	/// Identifier ends in 1 while the file starts with 3: the first desert map is the third
	/// numbered map after the general one.
	/// </summary>
	public const string MAP3_DESERT1 = "RuntimePrefabs/Maps/3Map_Desert";
	public const string MAP4_DESERT2 = "RuntimePrefabs/Maps/4Map_Desert";
	/// <summary>
	/// Same pattern: first forest map, file number 5.
	/// </summary>
	public const string MAP5_FOREST1 = "RuntimePrefabs/Maps/5Map_Forest";
	public const string MAP6_FOREST2 = "RuntimePrefabs/Maps/6Map_Forest";
	/// <summary>
	/// First castle map, file number 7; the file name carries no region index, only the overall
	/// number.
	/// </summary>
	public const string MAP7_CASTLE1 = "RuntimePrefabs/Maps/7Map_Castle";
	public const string MAP8_CASTLE2 = "RuntimePrefabs/Maps/8Map_Castle";
	/// <summary>
	/// From here the file numbers reach two digits, so the prefix has no fixed width and text
	/// ordering is not numeric: "10Map_Jungle" sorts before "2Map_GreenField" because the character
	/// 1 precedes 2.
	/// </summary>
	public const string MAP9_JUNGLE1 = "RuntimePrefabs/Maps/9Map_Jungle";
	public const string MAP10_JUNGLE2 = "RuntimePrefabs/Maps/10Map_Jungle";
	/// <summary>
	/// Villa maps take the last two numbers, 11 and 12, of this block.
	/// </summary>
	public const string MAP11_VILLA1 = "RuntimePrefabs/Maps/11Map_Villa";
	public const string MAP12_VILLA2 = "RuntimePrefabs/Maps/12Map_Villa";

	//BALL
	public const string BALL = "RuntimePrefabs/GameAssets/Ball";
	
	//CHARACTER PREFABS
	public const string AGNES_PREFAB = "RuntimePrefabs/Heroes/Agnes/Agnes";
	/// <summary>
	/// Variants of a hero sit in the same folder as its base prefab and start with the base name,
	/// so each variant path is the base folder, the base name and a suffix.
	/// </summary>
	public const string AGNES_FLAMA_PREFAB = "RuntimePrefabs/Heroes/Agnes/AgnesFlama";
	public const string AGNES_TREVO_PREFAB = "RuntimePrefabs/Heroes/Agnes/AgnesTrevo";
	public const string AGNES_ROSA_PREFAB = "RuntimePrefabs/Heroes/Agnes/AgnesRosa";
	public const string AGNES_PSICO_PREFAB = "RuntimePrefabs/Heroes/Agnes/AgnesPsico";
	public const string AGNES_QUERCU_PREFAB = "RuntimePrefabs/Heroes/Agnes/AgnesQuercu";
	public const string AGNES_SANTA_PREFAB = "RuntimePrefabs/Heroes/Agnes/AgnesSanta";
	
	/// <summary>
	/// Another hero folder built the same way: base prefab named after its folder, variants
	/// prefixed with that name.
	/// </summary>
	public const string ANIKI_BOBO_PREFAB = "RuntimePrefabs/Heroes/AnikiBobo/AnikiBobo";
	public const string ANIKI_BOBO_LUIGI_MARIO_PREFAB = "RuntimePrefabs/Heroes/AnikiBobo/AnikiBoboLuigiMario";
	public const string ANIKI_BOBO_GOKU_VEGETA_PREFAB = "RuntimePrefabs/Heroes/AnikiBobo/AnikiBoboGokuVegeta";
	public const string ANIKI_BOBO_RYU_KEN_PREFAB = "RuntimePrefabs/Heroes/AnikiBobo/AnikiBoboRyuKen";
	public const string ANIKI_BOBO_ELF_ELF_PREFAB = "RuntimePrefabs/Heroes/AnikiBobo/AnikiBoboElfElf";
	
	/// <summary>
	/// Same folder-and-prefix layout as the hero blocks above.
	/// </summary>
	public const string HAKA_PREFAB = "RuntimePrefabs/Heroes/Haka/Haka";
	public const string HAKA_BRAVEHEART_PREFAB = "RuntimePrefabs/Heroes/Haka/HakaBraveheart";
	public const string HAKA_HULK_PREFAB = "RuntimePrefabs/Heroes/Haka/HakaHulk";
	public const string HAKA_KRATOS_PREFAB = "RuntimePrefabs/Heroes/Haka/HakaKratos";
	
	/// <summary>
	/// Same layout; only the suffix after the base name tells variants apart.
	/// </summary>
	public const string ZOE_PREFAB = "RuntimePrefabs/Heroes/Zoe/Zoe";
	public const string ZOE_GARRET_PREFAB = "RuntimePrefabs/Heroes/Zoe/ZoeGarret";
	public const string ZOE_EDWARD_PREFAB = "RuntimePrefabs/Heroes/Zoe/ZoeEdward";
	public const string ZOE_WAR_PREFAB = "RuntimePrefabs/Heroes/Zoe/ZoeWar";
	
	/// <summary>
	/// Same layout, with multi-word suffixes kept as a single file segment.
	/// </summary>
	public const string SEBASTIAN_PREFAB = "RuntimePrefabs/Heroes/Sebastian/Sebastian";
	public const string SEBASTIAN_LICH_KING_PREFAB = "RuntimePrefabs/Heroes/Sebastian/SebastianLichKing";
	public const string SEBASTIAN_LION_KING_PREFAB = "RuntimePrefabs/Heroes/Sebastian/SebastianLionKing";
	public const string SEBASTIAN_JOFFREY_PREFAB = "RuntimePrefabs/Heroes/Sebastian/SebastianJoffrey";
	
	/// <summary>
	/// Same layout for this hero's base prefab and variants.
	/// </summary>
	public const string TUCCA_PREFAB = "RuntimePrefabs/Heroes/Tucca/Tucca";
	public const string TUCCA_SONIC_PREFAB = "RuntimePrefabs/Heroes/Tucca/TuccaSonic";
	public const string TUCCA_PACMAN_PREFAB = "RuntimePrefabs/Heroes/Tucca/TuccaPacman";
	public const string TUCCA_WAKA_PREFAB = "RuntimePrefabs/Heroes/Tucca/TuccaWaka";
	
	/// <summary>
	/// Same layout; this block holds four variants besides the base.
	/// </summary>
	public const string HOGAR_PREFAB = "RuntimePrefabs/Heroes/Hogar/Hogar";
	public const string HOGAR_HULK_PREFAB = "RuntimePrefabs/Heroes/Hogar/HogarHulk";
	public const string HOGAR_NORDIC_PREFAB = "RuntimePrefabs/Heroes/Hogar/HogarNordic";
	public const string HOGAR_READHEAD_GNOME_PREFAB = "RuntimePrefabs/Heroes/Hogar/HogarReadheadGnome";
	public const string HOGAR_SANTA_PREFAB = "RuntimePrefabs/Heroes/Hogar/HogarSanta";
	
	/// <summary>
	/// Last hero block, following the same base-plus-suffix naming.
	/// </summary>
	public const string CATRINA_PREFAB = "RuntimePrefabs/Heroes/Catrina/Catrina";
	public const string CATRINA_BLUE_PREFAB = "RuntimePrefabs/Heroes/Catrina/CatrinaBlue";
	public const string CATRINA_FAJITA_PREFAB = "RuntimePrefabs/Heroes/Catrina/CatrinaFajita";
	public const string CATRINA_CORPSE_BRIDE_PREFAB = "RuntimePrefabs/Heroes/Catrina/CatrinaCorpseBride";
	
	//VIDEOS
	public const string AGNES_VIDEO_1 = "Agnes Video 1";
	
	//ENEMIES
	public const string BLARGH_ENEMY_PREFAB = "RuntimePrefabs/Enemies/BlarghEnemy";
	/// <summary>
	/// Enemy prefabs share one flat Enemies folder with no subfolder per type, so their file names
	/// must be unique across all enemy types.
	/// </summary>
	public const string BLERGH_ENEMY_PREFAB = "RuntimePrefabs/Enemies/BlerghEnemy";
	public const string BLIRGH_ENEMY_PREFAB = "RuntimePrefabs/Enemies/BlirghEnemy";
	public const string PURPLE_ENEMY_PREFAB = "RuntimePrefabs/Enemies/PurpleEnemy";
	public const string BLUE_ENEMY_PREFAB = "RuntimePrefabs/Enemies/BlueEnemy";
	public const string GREEN_ENEMY_PREFAB = "RuntimePrefabs/Enemies/GreenEnemy";
	public const string RED_ENEMY_PREFAB = "RuntimePrefabs/Enemies/RedEnemy";
	public const string BOUNCINI_ENEMY_PREFAB = "RuntimePrefabs/Enemies/BounciniEnemy";
	public const string GOLDEN_BOUNCINI_ENEMY_PREFAB = "RuntimePrefabs/Enemies/GoldenBounciniEnemy";
	public const string WORMINI_ENEMY_PREFAB = "RuntimePrefabs/Enemies/WorminiEnemy";
	/// <summary>
	/// Lives in the Enemies folder but names a screen splat rather than an enemy type.
	/// </summary>
	public const string ENEMY_SPLAT_PREFAB = "RuntimePrefabs/Enemies/EnemyScreenSplat";

	//WORLDS
	public const string HALLOWEEN_WORLD_PREFAB = "RuntimePrefabs/Backgrounds/HalloweenBG"; 
	/// <summary>
	/// Backgrounds share one folder and each file name ends in BG.
	/// </summary>
	public const string CHRISTMAS_WORLD_PREFAB = "RuntimePrefabs/Backgrounds/ChristmasBG"; 
	public const string GREEN_FIELD_WORLD_PREFAB = "RuntimePrefabs/Backgrounds/GreenFieldBG";
	public const string DESERT_WORLD_PREFAB = "RuntimePrefabs/Backgrounds/DesertBG";
	public const string FOREST_WORLD_PREFAB = "RuntimePrefabs/Backgrounds/ForestBG";
	public const string CASTLE_WORLD_PREFAB = "RuntimePrefabs/Backgrounds/CastleBG";
	
	//FONTS
	public const string UBUNTU_BOLD_FONT = "Fonts/UbuntuBold/UbuntuBolddata";
	/// <summary>
	/// Each font has a plain and a shadow asset in one folder, but here the two strings differ in
	/// more than the _Shadow part, so neither can be built from the other and each must be copied
	/// exactly.
	/// </summary>
	public const string UBUNTU_BOLD_SHADOW_FONT = "Fonts/UbuntuBold/UbuntoBold_Shadowdata";
	/// <summary>
	/// For this font the shadow name is the plain name with _Shadow inserted before the data
	/// ending.
	/// </summary>
	public const string BOTTLEKAPS_FONT = "Fonts/BottleKaps/BottleKapsdata";
	public const string BOTTLEKAPS_SHADOW_FONT = "Fonts/BottleKaps/BottleKaps_Shadowdata";
	/// <summary>
	/// The folder segment contains a space; the path is used as written.
	/// </summary>
	public const string FANGYUAN_FONT = "Fonts/Chinese Fangyuan/FangYuandata";
	public const string FANGYUAN_SHADOW_FONT = "Fonts/Chinese Fangyuan/FangYuan_Shadowdata";
	
	//LEVELS
	public const string LEVEL_XML  = "Levels/Level";
	/// <summary>
	/// Same text as LEVELS_LIBRARY, so either can prefix a level name; unlike LEVEL_XML above, it
	/// starts at the RuntimePrefabs root and ends with a slash.
	/// </summary>
	public const string LEVEL_PREFAB  = "RuntimePrefabs/Levels/";
	
	/// <summary>
	/// Maps each ESOUND member to a SoundClip built from the member's integer value, an audio path
	/// and a float that ranges from 0.08 to 1 in this table. The initializer calls Add per entry,
	/// so a repeated key throws during type initialisation and every read of SOUND_PATH then fails
	/// with TypeInitializationException; paths may repeat, as the two UI_GainDiamonds1 entries
	/// show. Copying a line means changing both the key and the cast. The indexer throws
	/// KeyNotFoundException for a member without an entry; TryGetValue returns false. readonly
	/// fixes only the reference, not the contents.
	/// </summary>
	public static readonly Dictionary<ESOUND, SoundClip> SOUND_PATH = new Dictionary<ESOUND, SoundClip>()
	{
		//MUSIC
		{ESOUND.MUSIC_MENU, new SoundClip((int) ESOUND.MUSIC_MENU, "Music/Music_Menu", 0.2f)},
		{ESOUND.MUSIC_BOSS, new SoundClip((int) ESOUND.MUSIC_BOSS, "Music/Music_Boss", 0.2f)},
		{ESOUND.MUSIC_GAMEPLAY1, new SoundClip((int) ESOUND.MUSIC_GAMEPLAY1, "Music/Music_GP1", 0.15f)},
		{ESOUND.MUSIC_GAMEPLAY2, new SoundClip((int) ESOUND.MUSIC_GAMEPLAY2, "Music/Music_GP2", 0.15f)},
		{ESOUND.MUSIC_GAMEPLAY3, new SoundClip((int) ESOUND.MUSIC_GAMEPLAY3, "Music/Music_GP3", 0.15f)},
		{ESOUND.MUSIC_GAMEPLAY1_SMASHTIME, new SoundClip((int) ESOUND.MUSIC_GAMEPLAY1_SMASHTIME, "Music/Music_GP1_SmashTime", 0.16f)},
		{ESOUND.MUSIC_GAMEPLAY2_SMASHTIME, new SoundClip((int) ESOUND.MUSIC_GAMEPLAY2_SMASHTIME, "Music/Music_GP2_SmashTime", 0.16f)},
		{ESOUND.MUSIC_GAMEPLAY3_SMASHTIME, new SoundClip((int) ESOUND.MUSIC_GAMEPLAY3_SMASHTIME, "Music/Music_GP3_SmashTime", 0.16f)},
		{ESOUND.MUSIC_CHAMP, new SoundClip((int) ESOUND.MUSIC_CHAMP, "Music/Music_Champ", 0.16f)},
		
		//SFX
		{ESOUND.FX_ANIMALS_APPEAR, new SoundClip((int) ESOUND.FX_ANIMALS_APPEAR, "SFX/Animals/Animals_Appear", 0.08f)},
		{ESOUND.FX_ANIMALS_DEATH, new SoundClip((int) ESOUND.FX_ANIMALS_DEATH, "SFX/Animals/Animals_Death", 0.15f)},
		{ESOUND.FX_ENEMY_PURPLE_APPEAR, new SoundClip((int) ESOUND.FX_ENEMY_PURPLE_APPEAR, "SFX/Blarghinis/Appear_Purple", 0.5f)},
		{ESOUND.FX_ENEMY_PURPLE_MOUTH, new SoundClip((int) ESOUND.FX_ENEMY_PURPLE_MOUTH, "SFX/Blarghinis/OpenMouth_Purple", 0.7f)},
		{ESOUND.FX_ENEMY_PURPLE_RUN_LOOP, new SoundClip((int) ESOUND.FX_ENEMY_PURPLE_RUN_LOOP, "SFX/Blarghinis/Movement_Purple", 0.16f)},
		{ESOUND.FX_ENEMY_BLUE_APPEAR, new SoundClip((int) ESOUND.FX_ENEMY_BLUE_APPEAR, "SFX/Blarghinis/Appear_Blue", 0.5f)},
		{ESOUND.FX_ENEMY_BLUE_MOUTH, new SoundClip((int) ESOUND.FX_ENEMY_BLUE_MOUTH, "SFX/Blarghinis/OpenMouth_Blue", 0.7f)},
		{ESOUND.FX_ENEMY_BLUE_RUN_LOOP, new SoundClip((int) ESOUND.FX_ENEMY_BLUE_RUN_LOOP, "SFX/Blarghinis/Movement_Blue", 0.16f)},
		{ESOUND.FX_ENEMY_GREEN_APPEAR, new SoundClip((int) ESOUND.FX_ENEMY_GREEN_APPEAR, "SFX/Blarghinis/Appear_Green", 0.5f)},
		{ESOUND.FX_ENEMY_GREEN_MOUTH, new SoundClip((int) ESOUND.FX_ENEMY_GREEN_MOUTH, "SFX/Blarghinis/OpenMouth_Green", 0.7f)},
		{ESOUND.FX_ENEMY_GREEN_RUN_LOOP, new SoundClip((int) ESOUND.FX_ENEMY_GREEN_RUN_LOOP, "SFX/Blarghinis/Movement_Green", 0.16f)},
		{ESOUND.FX_ENEMY_RED_APPEAR, new SoundClip((int) ESOUND.FX_ENEMY_RED_APPEAR, "SFX/Blarghinis/Appear_Red", 0.5f)},
		{ESOUND.FX_ENEMY_RED_MOUTH, new SoundClip((int) ESOUND.FX_ENEMY_RED_MOUTH, "SFX/Blarghinis/OpenMouth_Red", 0.6f)},
		{ESOUND.FX_ENEMY_RED_RUN_LOOP, new SoundClip((int) ESOUND.FX_ENEMY_RED_RUN_LOOP, "SFX/Blarghinis/Movement_Red", 0.16f)},
		{ESOUND.FX_ENEMY_BLARGH_APPEAR, new SoundClip((int) ESOUND.FX_ENEMY_BLARGH_APPEAR, "SFX/Blarghinis/1stBoss_Appear", 0.5f)},
		{ESOUND.FX_ENEMY_BLARGH_RUN_LOOP, new SoundClip((int) ESOUND.FX_ENEMY_BLARGH_RUN_LOOP, "SFX/Blarghinis/Movement_Red", 0.25f)},
		{ESOUND.FX_ENEMY_SPLASH, new SoundClip((int) ESOUND.FX_ENEMY_SPLASH, "SFX/Blarghinis/ScreenSplash", 1f)},
		{ESOUND.FX_ENEMY_ATTACK, new SoundClip((int) ESOUND.FX_ENEMY_ATTACK, "SFX/Blarghinis/AttackJump", 1f)},
		{ESOUND.FX_ENEMY_EATING_HERO_LOOP, new SoundClip((int) ESOUND.FX_ENEMY_EATING_HERO_LOOP, "SFX/Blarghinis/EatChar", 0.85f)},
		{ESOUND.FX_ENEMY_BLERGH_JUMP, new SoundClip((int) ESOUND.FX_ENEMY_BLERGH_JUMP, "SFX/Blarghinis/2ndBoss_Jump", 0.7f)},
		{ESOUND.FX_ENEMY_BLERGH_LAND, new SoundClip((int) ESOUND.FX_ENEMY_BLERGH_LAND, "SFX/Blarghinis/2ndBoss_Land", 0.6f)},
		{ESOUND.FX_ENEMY_BLIRGH_APPEAR, new SoundClip((int) ESOUND.FX_ENEMY_BLIRGH_APPEAR, "SFX/Blarghinis/3rdBoss_Appear", 0.7f)},
		{ESOUND.FX_ENEMY_BLIRGH_DISAPPEAR, new SoundClip((int) ESOUND.FX_ENEMY_BLIRGH_DISAPPEAR, "SFX/Blarghinis/3rdBoss_Disappear", 0.55f)},
		{ESOUND.FX_ENEMY_APPEAR_BOUNCINI, new SoundClip((int) ESOUND.FX_ENEMY_APPEAR_BOUNCINI, "SFX/Blarghinis/Appear_Bouncini", 1f)},
		{ESOUND.FX_ENEMY_WORMINI_JUMPIN, new SoundClip((int) ESOUND.FX_ENEMY_WORMINI_JUMPIN, "SFX/Blarghinis/4thBoss_JumpIn", 1f)},
		{ESOUND.FX_ENEMY_WORMINI_SLIDEOUT, new SoundClip((int) ESOUND.FX_ENEMY_WORMINI_SLIDEOUT, "SFX/Blarghinis/4thBoss_SlideOut", 1f)},
		{ESOUND.FX_ENEMY_WORMINI_SLIDEIN, new SoundClip((int) ESOUND.FX_ENEMY_WORMINI_SLIDEIN, "SFX/Blarghinis/4thBoss_SlideIn", 1f)},
		{ESOUND.FX_ENEMY_WORMINI_JUMPOUT, new SoundClip((int) ESOUND.FX_ENEMY_WORMINI_JUMPOUT, "SFX/Blarghinis/4thBoss_JumpOut", 1f)},
		{ESOUND.FX_ENEMY_WORMINI_OPENHOLE, new SoundClip((int) ESOUND.FX_ENEMY_WORMINI_OPENHOLE, "SFX/Blarghinis/4thBoss_OpenHole", 1f)},
		
		{ESOUND.FX_COMBO_HIT, new SoundClip((int) ESOUND.FX_COMBO_HIT, "SFX/Combo/Combo_Hit", 1f)},
		{ESOUND.FX_COMBO_MULTIUP, new SoundClip((int) ESOUND.FX_COMBO_MULTIUP, "SFX/Combo/Combo_MultiUp", 1f)},
		
		{ESOUND.VO_AGNES_ATTACK, new SoundClip((int) ESOUND.VO_AGNES_ATTACK, "SFX/Chars/Agnes_MainAtck", 0.1f)},
		{ESOUND.VO_AGNES_CAUGHT, new SoundClip((int) ESOUND.VO_AGNES_CAUGHT, "VO/Agnes/Agnes_Caught", 0.25f)},
		{ESOUND.VO_AGNES_MISSION_FAILED, new SoundClip((int) ESOUND.VO_AGNES_MISSION_FAILED, "VO/Agnes/Agnes_MissionFail", 0.25f)},
		{ESOUND.VO_AGNES_POWER, new SoundClip((int) ESOUND.VO_AGNES_POWER, "VO/Agnes/Agnes_Power", 0.25f)},
		{ESOUND.VO_AGNES_SELECTED, new SoundClip((int) ESOUND.VO_AGNES_SELECTED, "VO/Agnes/Agnes_Selected", 0.25f)},
		{ESOUND.VO_AGNES_VICTORY_UNLOCKED, new SoundClip((int) ESOUND.VO_AGNES_VICTORY_UNLOCKED, "VO/Agnes/Agnes_VictoryUnlocked", 0.25f)},
		
		{ESOUND.VO_ANIKIBOBO_ATTACK, new SoundClip((int) ESOUND.VO_ANIKIBOBO_ATTACK, "SFX/Chars/AnikiBobo_MainAtck", 0.1f)},
		{ESOUND.VO_ANIKIBOBO_CAUGHT, new SoundClip((int) ESOUND.VO_ANIKIBOBO_CAUGHT, "VO/AnikiBobo/AnikiBobo_Caught", 0.25f)},
		{ESOUND.VO_ANIKIBOBO_MISSION_FAILED, new SoundClip((int) ESOUND.VO_ANIKIBOBO_MISSION_FAILED, "VO/AnikiBobo/AnikiBobo_MissionFail", 0.25f)},
		{ESOUND.VO_ANIKIBOBO_POWER, new SoundClip((int) ESOUND.VO_ANIKIBOBO_POWER, "VO/AnikiBobo/AnikiBobo_Power", 0.25f)},
		{ESOUND.VO_ANIKIBOBO_SELECTED, new SoundClip((int) ESOUND.VO_ANIKIBOBO_SELECTED, "VO/AnikiBobo/AnikiBobo_Selected", 0.25f)},
		{ESOUND.VO_ANIKIBOBO_VICTORY_UNLOCKED, new SoundClip((int) ESOUND.VO_ANIKIBOBO_VICTORY_UNLOCKED, "VO/AnikiBobo/AnikiBobo_VictoryUnlocked", 0.25f)},
		
		{ESOUND.VO_HAKA_ATTACK, new SoundClip((int) ESOUND.VO_HAKA_ATTACK, "SFX/Chars/Haka_MainAtck", 0.1f)},
		{ESOUND.VO_HAKA_CAUGHT, new SoundClip((int) ESOUND.VO_HAKA_CAUGHT, "VO/Haka/Haka_Caught", 0.25f)},
		{ESOUND.VO_HAKA_MISSION_FAILED, new SoundClip((int) ESOUND.VO_HAKA_MISSION_FAILED, "VO/Haka/Haka_MissionFail", 0.25f)},
		{ESOUND.VO_HAKA_POWER, new SoundClip((int) ESOUND.VO_HAKA_POWER, "VO/Haka/Haka_Power", 0.25f)},
		{ESOUND.VO_HAKA_SELECTED, new SoundClip((int) ESOUND.VO_HAKA_SELECTED, "VO/Haka/Haka_Selected", 0.25f)},
		{ESOUND.VO_HAKA_VICTORY_UNLOCKED, new SoundClip((int) ESOUND.VO_HAKA_VICTORY_UNLOCKED, "VO/Haka/Haka_VictoryUnlocked", 0.25f)},
		
		{ESOUND.VO_ZOE_ATTACK, new SoundClip((int) ESOUND.VO_ZOE_ATTACK, "SFX/Chars/Zoe_MainAtck", 0.1f)},
		{ESOUND.VO_ZOE_CAUGHT, new SoundClip((int) ESOUND.VO_ZOE_CAUGHT, "VO/Zoe/Zoe_Caught", 0.25f)},
		{ESOUND.VO_ZOE_MISSION_FAILED, new SoundClip((int) ESOUND.VO_ZOE_MISSION_FAILED, "VO/Zoe/Zoe_MissionFail", 0.25f)},
		{ESOUND.VO_ZOE_POWER, new SoundClip((int) ESOUND.VO_ZOE_POWER, "VO/Zoe/Zoe_Power", 0.25f)},
		{ESOUND.VO_ZOE_SELECTED, new SoundClip((int) ESOUND.VO_ZOE_SELECTED, "VO/Zoe/Zoe_Selected", 0.25f)},
		{ESOUND.VO_ZOE_VICTORY_UNLOCKED, new SoundClip((int) ESOUND.VO_ZOE_VICTORY_UNLOCKED, "VO/Zoe/Zoe_VictoryUnlocked", 0.25f)},
		
		{ESOUND.VO_SEBASTIAN_ATTACK, new SoundClip((int) ESOUND.VO_SEBASTIAN_ATTACK, "SFX/Chars/Sebastian_MainAtck", 0.1f)},
		{ESOUND.VO_SEBASTIAN_CAUGHT, new SoundClip((int) ESOUND.VO_SEBASTIAN_CAUGHT, "VO/Sebastian/Sebastian_Caught", 0.25f)},
		{ESOUND.VO_SEBASTIAN_MISSION_FAILED, new SoundClip((int) ESOUND.VO_SEBASTIAN_MISSION_FAILED, "VO/Sebastian/Sebastian_MissionFail", 0.25f)},
		{ESOUND.VO_SEBASTIAN_POWER, new SoundClip((int) ESOUND.VO_SEBASTIAN_POWER, "VO/Sebastian/Sebastian_Power", 0.25f)},
		{ESOUND.VO_SEBASTIAN_SELECTED, new SoundClip((int) ESOUND.VO_SEBASTIAN_SELECTED, "VO/Sebastian/Sebastian_Selected", 0.25f)},
		{ESOUND.VO_SEBASTIAN_VICTORY_UNLOCKED, new SoundClip((int) ESOUND.VO_SEBASTIAN_VICTORY_UNLOCKED, "VO/Sebastian/Sebastian_VictoryUnlocked", 0.25f)},

		{ESOUND.VO_TUCCA_ATTACK, new SoundClip((int) ESOUND.VO_TUCCA_ATTACK, "SFX/Chars/Tucca_MainAtck", 0.1f)},
		{ESOUND.VO_TUCCA_CAUGHT, new SoundClip((int) ESOUND.VO_TUCCA_CAUGHT, "VO/Tucca/Tucca_Caught", 0.25f)},
		{ESOUND.VO_TUCCA_MISSION_FAILED, new SoundClip((int) ESOUND.VO_TUCCA_MISSION_FAILED, "VO/Tucca/Tucca_MissionFail", 0.25f)},
		{ESOUND.VO_TUCCA_POWER, new SoundClip((int) ESOUND.VO_TUCCA_POWER, "VO/Tucca/Tucca_Power", 0.25f)},
		{ESOUND.VO_TUCCA_SELECTED, new SoundClip((int) ESOUND.VO_TUCCA_SELECTED, "VO/Tucca/Tucca_Selected", 0.25f)},
		{ESOUND.VO_TUCCA_VICTORY_UNLOCKED, new SoundClip((int) ESOUND.VO_TUCCA_VICTORY_UNLOCKED, "VO/Tucca/Tucca_VictoryUnlocked", 0.25f)},
		
		{ESOUND.VO_HOGAR_ATTACK, new SoundClip((int) ESOUND.VO_HOGAR_ATTACK, "SFX/Chars/Hogar_MainAtck", 0.1f)},
		{ESOUND.VO_HOGAR_CAUGHT, new SoundClip((int) ESOUND.VO_HOGAR_CAUGHT, "VO/Hogar/Hogar_Caught", 0.25f)},
		{ESOUND.VO_HOGAR_MISSION_FAILED, new SoundClip((int) ESOUND.VO_HOGAR_MISSION_FAILED, "VO/Hogar/Hogar_MissionFail", 0.25f)},
		{ESOUND.VO_HOGAR_POWER, new SoundClip((int) ESOUND.VO_HOGAR_POWER, "VO/Hogar/Hogar_Power", 0.25f)},
		{ESOUND.VO_HOGAR_SELECTED, new SoundClip((int) ESOUND.VO_HOGAR_SELECTED, "VO/Hogar/Hogar_Selected", 0.25f)},
		{ESOUND.VO_HOGAR_VICTORY_UNLOCKED, new SoundClip((int) ESOUND.VO_HOGAR_VICTORY_UNLOCKED, "VO/Hogar/Hogar_VictoryUnlocked", 0.25f)},

		{ESOUND.VO_CATRINA_ATTACK, new SoundClip((int) ESOUND.VO_CATRINA_ATTACK, "SFX/Chars/Catrina_MainAtck", 0.1f)},
		{ESOUND.VO_CATRINA_CAUGHT, new SoundClip((int) ESOUND.VO_CATRINA_CAUGHT, "VO/Catrina/Catrina_Caught", 0.25f)},
		{ESOUND.VO_CATRINA_MISSION_FAILED, new SoundClip((int) ESOUND.VO_CATRINA_MISSION_FAILED, "VO/Catrina/Catrina_MissionFail", 0.25f)},
		{ESOUND.VO_CATRINA_POWER, new SoundClip((int) ESOUND.VO_CATRINA_POWER, "VO/Catrina/Catrina_Power", 0.25f)},
		{ESOUND.VO_CATRINA_SELECTED, new SoundClip((int) ESOUND.VO_CATRINA_SELECTED, "VO/Catrina/Catrina_Selected", 0.25f)},
		{ESOUND.VO_CATRINA_VICTORY_UNLOCKED, new SoundClip((int) ESOUND.VO_CATRINA_VICTORY_UNLOCKED, "VO/Catrina/Catrina_VictoryUnlocked", 0.25f)},
		
		{ESOUND.VO_DORRAVIA_ANGRY, new SoundClip((int) ESOUND.VO_DORRAVIA_ANGRY, "VO/Dorravia/Dorravia_Angry", 0.25f)},
		{ESOUND.VO_DORRAVIA_HAPPY, new SoundClip((int) ESOUND.VO_DORRAVIA_HAPPY, "VO/Dorravia/Dorravia_Happy", 0.25f)},
		{ESOUND.VO_DORRAVIA_SCARED, new SoundClip((int) ESOUND.VO_DORRAVIA_SCARED, "VO/Dorravia/Dorravia_Scared", 0.25f)},
		{ESOUND.VO_DORRAVIA_HEY, new SoundClip((int) ESOUND.VO_DORRAVIA_HEY, "VO/Dorravia/Dorravia_Hey", 0.25f)},
		
		{ESOUND.FX_SMASH, new SoundClip((int) ESOUND.FX_SMASH, "SFX/Chars/SmashOnly", 0.45f)},
		{ESOUND.FX_LAST_HIT_SLOW_MOTION, new SoundClip((int) ESOUND.FX_LAST_HIT_SLOW_MOTION, "SFX/Chars/Char_LastHitSlowMo", 0.9f)},

		{ESOUND.FX_UI_CLICK, new SoundClip((int) ESOUND.FX_UI_CLICK, "SFX/UI/UI_ButtonClick", 1f)},
		{ESOUND.FX_UI_BACK_CLICK, new SoundClip((int) ESOUND.FX_UI_BACK_CLICK, "SFX/UI/UI_BackClick", 1f)},
		{ESOUND.FX_UI_SWIPE, new SoundClip((int) ESOUND.FX_UI_SWIPE, "SFX/UI/UI_PageSwipe", 0.9f)},
		{ESOUND.FX_UI_CRYSTALS_1, new SoundClip((int) ESOUND.FX_UI_CRYSTALS_1, "SFX/UI/UI_GainDiamonds1", 1f)},
		{ESOUND.FX_UI_CRYSTALS_6, new SoundClip((int) ESOUND.FX_UI_CRYSTALS_6, "SFX/UI/UI_GainDiamonds6", 1f)},
		{ESOUND.FX_UI_CRYSTALS_12, new SoundClip((int) ESOUND.FX_UI_CRYSTALS_12, "SFX/UI/UI_GainDiamonds12", 1f)},
		{ESOUND.FX_UI_CRYSTALS_30, new SoundClip((int) ESOUND.FX_UI_CRYSTALS_30, "SFX/UI/UI_GainDiamonds30", 1f)},
		{ESOUND.FX_UI_CRYSTALS_60, new SoundClip((int) ESOUND.FX_UI_CRYSTALS_60, "SFX/UI/UI_GainDiamonds60", 1f)},
		{ESOUND.FX_UI_CRYSTALS_90, new SoundClip((int) ESOUND.FX_UI_CRYSTALS_90, "SFX/UI/UI_GainDiamonds90", 1f)},
		{ESOUND.FX_UI_MISSION_COMPLETE, new SoundClip((int) ESOUND.FX_UI_MISSION_COMPLETE, "SFX/UI/UI_MissionComplete", 0.6f)},
		{ESOUND.FX_UI_CAT_DORRAVIA, new SoundClip((int) ESOUND.FX_UI_CAT_DORRAVIA, "SFX/UI/UI_GatoDorravia", 1f)},
		{ESOUND.FX_UI_MYSTERY_BOX_SHAKE, new SoundClip((int) ESOUND.FX_UI_MYSTERY_BOX_SHAKE, "SFX/UI/UI_ShiverMysteryBox", 1f)},
		{ESOUND.FX_UI_MYSTERY_BOX_OPEN, new SoundClip((int) ESOUND.FX_UI_MYSTERY_BOX_OPEN, "SFX/UI/UI_OpenMysteryBox", 1f)},
		{ESOUND.FX_UI_THUNDER, new SoundClip((int) ESOUND.FX_UI_THUNDER, "SFX/UI/UI_SaveCharThunder", 0.7f)},
		{ESOUND.FX_UI_PAUSE_1, new SoundClip((int) ESOUND.FX_UI_PAUSE_1, "SFX/UI/UI_Pause1", 1f)},
		{ESOUND.FX_UI_PAUSE_2, new SoundClip((int) ESOUND.FX_UI_PAUSE_2, "SFX/UI/UI_Pause2", 1f)},
		{ESOUND.FX_UI_PAUSE_3, new SoundClip((int) ESOUND.FX_UI_PAUSE_3, "SFX/UI/UI_Pause3", 1f)},
		{ESOUND.FX_UI_STORE_CLICK, new SoundClip((int) ESOUND.FX_UI_STORE_CLICK, "SFX/UI/UI_StoreClick", 1f)},
		{ESOUND.FX_UI_HEROES_CLICK, new SoundClip((int) ESOUND.FX_UI_HEROES_CLICK, "SFX/UI/UI_HeroesClick", 1f)},
		{ESOUND.FX_UI_SKINS_FRIENDS_CLICK, new SoundClip((int) ESOUND.FX_UI_SKINS_FRIENDS_CLICK, "SFX/UI/UI_SkinsFriendsClick", 1f)},
		{ESOUND.FX_UI_CHAMPIONSHIP_CLICK, new SoundClip((int) ESOUND.FX_UI_CHAMPIONSHIP_CLICK, "SFX/UI/UI_ChampionshipClick", 1f)},
		{ESOUND.FX_UI_UNLOCK_HERO, new SoundClip((int) ESOUND.FX_UI_UNLOCK_HERO, "SFX/UI/UI_UnlockHero", 1f)},
		{ESOUND.FX_UI_ENERGY_FULL_REFILL, new SoundClip((int) ESOUND.FX_UI_ENERGY_FULL_REFILL, "SFX/UI/UI_EnergyFullRefill", 0.7f)},
		{ESOUND.FX_UI_PRIZECHEST_COINS, new SoundClip((int) ESOUND.FX_UI_PRIZECHEST_COINS, "SFX/UI/UI_PrizeChest_Coins", 1f)},
		{ESOUND.FX_UI_PRIZECHEST_ENERGY, new SoundClip((int) ESOUND.FX_UI_PRIZECHEST_ENERGY, "SFX/UI/UI_PrizeChest_Energy", 1f)},
		{ESOUND.FX_UI_PRIZECHEST_STAR1, new SoundClip((int) ESOUND.FX_UI_PRIZECHEST_STAR1, "SFX/UI/UI_PrizeChest_FirstStar", 1f)},
   		{ESOUND.FX_UI_PRIZECHEST_STAR2, new SoundClip((int) ESOUND.FX_UI_PRIZECHEST_STAR2, "SFX/UI/UI_PrizeChest_SecondStar", 1f)},
		{ESOUND.FX_UI_PRIZECHEST_STAR3, new SoundClip((int) ESOUND.FX_UI_PRIZECHEST_STAR3, "SFX/UI/UI_PrizeChest_ThirdStar", 1f)},
		{ESOUND.FX_UI_PRIZECHEST_OPEN1, new SoundClip((int) ESOUND.FX_UI_PRIZECHEST_OPEN1, "SFX/UI/UI_PrizeChest_FirstOpen", 0.5f)},
		{ESOUND.FX_UI_PRIZECHEST_OPEN2, new SoundClip((int) ESOUND.FX_UI_PRIZECHEST_OPEN2, "SFX/UI/UI_PrizeChest_SecondOpen", 0.5f)},
		{ESOUND.FX_UI_PRIZECHEST_OPEN3, new SoundClip((int) ESOUND.FX_UI_PRIZECHEST_OPEN3, "SFX/UI/UI_PrizeChest_ThirdOpen", 0.5f)},
		{ESOUND.FX_UI_PRIZECHEST_CLICK, new SoundClip((int) ESOUND.FX_UI_PRIZECHEST_CLICK, "SFX/UI/UI_PrizeChest_Click", 1f)},
		{ESOUND.FX_UI_PRIZECHEST_APPEAR, new SoundClip((int) ESOUND.FX_UI_PRIZECHEST_APPEAR, "SFX/UI/UI_PrizeChest_Appear", 1f)},
		{ESOUND.FX_UI_STARS_APPEAR, new SoundClip((int) ESOUND.FX_UI_STARS_APPEAR, "SFX/UI/UI_Stars_Appear", 1f)},
		{ESOUND.FX_UI_GAINDIAMONDS_1, new SoundClip((int) ESOUND.FX_UI_GAINDIAMONDS_1, "SFX/UI/UI_GainDiamonds1", 1f)},
		{ESOUND.FX_UI_CHAMP_COINS, new SoundClip((int) ESOUND.FX_UI_CHAMP_COINS, "SFX/UI/UI_ChampCoins", 1f)},
		{ESOUND.FX_UI_MENU_FLYOUT, new SoundClip((int) ESOUND.FX_UI_MENU_FLYOUT, "SFX/UI/UI_MenuFlyOut", 1f)},
		{ESOUND.FX_UI_CHAMP_FINISH_FLASH, new SoundClip((int) ESOUND.FX_UI_CHAMP_FINISH_FLASH, "SFX/UI/UI_ChampFinishFlash", 1f)},
		{ESOUND.FX_UI_CHAMP_LOOT_FILL, new SoundClip((int) ESOUND.FX_UI_CHAMP_LOOT_FILL, "SFX/UI/UI_ChampLootFill", 1f)},
		{ESOUND.FX_UI_MENU_FLYIN, new SoundClip((int) ESOUND.FX_UI_MENU_FLYIN, "SFX/UI/UI_MenuFlyIn", 1f)},
		{ESOUND.FX_UI_MENU_GOALS, new SoundClip((int) ESOUND.FX_UI_MENU_GOALS, "SFX/UI/UI_MenuGoals", 1f)},
		{ESOUND.FX_UI_CHAMP_TIMEOUT, new SoundClip((int) ESOUND.FX_UI_CHAMP_TIMEOUT, "SFX/UI/UI_ChampTimeOut", 1f)},
		{ESOUND.FX_UI_PLAY_BUTTON, new SoundClip((int) ESOUND.FX_UI_PLAY_BUTTON, "SFX/UI/UI_PlayButton", 1f)},
		{ESOUND.FX_UI_GOALS_FLYIN, new SoundClip((int) ESOUND.FX_UI_GOALS_FLYIN, "SFX/UI/UI_GoalsFlyIn", 1f)},

		{ESOUND.FX_WIN, new SoundClip((int) ESOUND.FX_WIN, "SFX/Win_Lose/WinFanfare", 0.1f)},
		{ESOUND.FX_GAMEOVER, new SoundClip((int) ESOUND.FX_GAMEOVER, "SFX/Win_Lose/GameOver", 0.5f)},
		{ESOUND.FX_HIGHSCORE, new SoundClip((int) ESOUND.FX_HIGHSCORE, "SFX/Win_Lose/HiScore", 0.5f)},
		
		{ESOUND.FX_LEVEL_OPEN_GATE, new SoundClip((int) ESOUND.FX_LEVEL_OPEN_GATE, "SFX/Levels/Level_OpenGate", 1f)},
		{ESOUND.FX_LEVEL_SMASH_GRASS, new SoundClip((int) ESOUND.FX_LEVEL_SMASH_GRASS, "SFX/Levels/Smash_Grass", 1f)},
		{ESOUND.FX_LEVEL_SMASH_DIRT, new SoundClip((int) ESOUND.FX_LEVEL_SMASH_DIRT, "SFX/Levels/Smash_Dirt", 1f)},
		
		{ESOUND.FX_CHAMP_MISSHIT, new SoundClip((int) ESOUND.FX_CHAMP_MISSHIT, "SFX/Champ/Champ_MissHit", 1f)},
		{ESOUND.FX_CHAMP_TIMEHIT, new SoundClip((int) ESOUND.FX_CHAMP_TIMEHIT, "SFX/Champ/Champ_TimeHit", 1f)},
		
		{ESOUND.FX_TUTORIAL_PORTALHUM, new SoundClip((int) ESOUND.FX_TUTORIAL_PORTALHUM, "SFX/Levels/Tutorial_PortalHum", 1f)},
		{ESOUND.FX_TUTORIAL_PORTALCLOSE, new SoundClip((int) ESOUND.FX_TUTORIAL_PORTALCLOSE, "SFX/Levels/Tutorial_PortalClose", 1f)},
		
		{ESOUND.FX_DORRAVIA_MOVEMENT, new SoundClip((int) ESOUND.FX_DORRAVIA_MOVEMENT, "SFX/Chars/Dorravia_Movement", 1f)},
		
		{ESOUND.FX_UI_DAILYPRIZES, new SoundClip((int) ESOUND.FX_UI_DAILYPRIZES, "SFX/UI/UI_DailyPrizes", 1f)},
		
		{ESOUND.MYSTICS_LION1, new SoundClip((int) ESOUND.MYSTICS_LION1, "SFX/Mystics/Lion1", 0.35f)},
		{ESOUND.MYSTICS_LION2, new SoundClip((int) ESOUND.MYSTICS_LION2, "SFX/Mystics/Lion2", 0.35f)},
		{ESOUND.MYSTICS_LION3, new SoundClip((int) ESOUND.MYSTICS_LION3, "SFX/Mystics/Lion3", 0.35f)},
		{ESOUND.MYSTICS_UNICORN1, new SoundClip((int) ESOUND.MYSTICS_UNICORN1, "SFX/Mystics/Unicorn1", 0.35f)},
		{ESOUND.MYSTICS_UNICORN2, new SoundClip((int) ESOUND.MYSTICS_UNICORN2, "SFX/Mystics/Unicorn2", 0.35f)},
		{ESOUND.MYSTICS_UNICORN3, new SoundClip((int) ESOUND.MYSTICS_UNICORN3, "SFX/Mystics/Unicorn3", 0.35f)},
		{ESOUND.MYSTICS_WOLFIE1, new SoundClip((int) ESOUND.MYSTICS_WOLFIE1, "SFX/Mystics/Wolfie1", 0.35f)},
		{ESOUND.MYSTICS_WOLFIE2, new SoundClip((int) ESOUND.MYSTICS_WOLFIE2, "SFX/Mystics/Wolfie2", 0.35f)},
		{ESOUND.MYSTICS_WOLFIE3, new SoundClip((int) ESOUND.MYSTICS_WOLFIE3, "SFX/Mystics/Wolfie3", 0.35f)},
		{ESOUND.PAUSE_ALL, new SoundClip((int) ESOUND.PAUSE_ALL, "Pause_All", 0.35f)}
		
	};
}
