/*
 * Holds project-relative asset paths as compile-time constants for the level design tool's preview
 * images: world backgrounds and a cutscene preview as .jpg files, then enemies, animals and up and
 * down arrows as .png files. The class derives from ScriptableObject but declares only const
 * members, which are not serialized, so any asset made from it stores no data of its own.
 */
using UnityEngine;

public class ToolsResourceData : ScriptableObject
{
	/// <summary>
	/// Each world background constant follows one pattern: the Backgrounds folder plus the world
	/// name and "_Tool_Preview.jpg", so adding a world means adding both the image at that path and
	/// a matching constant.
	/// </summary>
	public const string HALLOWEEN_WORLD_TEXTURE			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Backgrounds/Halloween_Tool_Preview.jpg";
	public const string CHRISTMAS_WORLD_TEXTURE 		= "Assets/SmashTimeArt/Sprites/Level Design Tool/Backgrounds/Christmas_Tool_Preview.jpg";
	public const string GREEN_FIELD_WORLD_TEXTURE 		= "Assets/SmashTimeArt/Sprites/Level Design Tool/Backgrounds/Green_Field_Tool_Preview.jpg";
	public const string DESERT_WORLD_TEXTURE 			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Backgrounds/Desert_Tool_Preview.jpg";
	public const string FOREST_WORLD_TEXTURE 			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Backgrounds/Forest_Tool_Preview.jpg";
	public const string CASTLE_WORLD_TEXTURE 			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Backgrounds/Castle_Tool_Preview.jpg";

	public const string CUTSCENE1_TEXTURE 				= "Assets/SmashTimeArt/Sprites/Level Design Tool/Cutscenes/Cutscene1_Tool_Preview.jpg";

	//Enemy sprites
	public const string PURPLE_ENEMY_TEXTURE 			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Enemies/Purple_Tool_Preview.png";
	public const string BLUE_ENEMY_TEXTURE 				= "Assets/SmashTimeArt/Sprites/Level Design Tool/Enemies/Blue_Tool_Preview.png";
	public const string GREEN_ENEMY_TEXTURE 			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Enemies/Green_Tool_Preview.png";
	public const string RED_ENEMY_TEXTURE 				= "Assets/SmashTimeArt/Sprites/Level Design Tool/Enemies/Red_Tool_Preview.png";
	public const string BOUNCINI_ENEMY_TEXTURE 			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Enemies/Bouncini_Tool_Preview.png";
	public const string GOLDEN_BOUNCINI_ENEMY_TEXTURE 	= "Assets/SmashTimeArt/Sprites/Level Design Tool/Enemies/GoldenBouncini_Tool_Preview.png";
	public const string BLARGH_ENEMY_TEXTURE 			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Enemies/Blargh_Tool_Preview.png";
	public const string BLERGH_ENEMY_TEXTURE 			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Enemies/Blergh_Tool_Preview.png";
	public const string BLIRGH_ENEMY_TEXTURE 			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Enemies/Blirgh_Tool_Preview.png";

	//Animals
	public const string BAT_ENEMY_TEXTURE 				= "Assets/SmashTimeArt/Sprites/Level Design Tool/Animals/Bat_Tool_Preview.png";
	public const string BEAR_ENEMY_TEXTURE 				= "Assets/SmashTimeArt/Sprites/Level Design Tool/Animals/Bear_Tool_Preview.png";
	public const string BEETLE_ENEMY_TEXTURE 			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Animals/Beetle_Tool_Preview.png";
	public const string BIRD_ENEMY_TEXTURE 				= "Assets/SmashTimeArt/Sprites/Level Design Tool/Animals/Bird_Tool_Preview.png";
	public const string CHICKEN_ENEMY_TEXTURE 			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Animals/Chicken_Tool_Preview.png";
	public const string DEER_ENEMY_TEXTURE 				= "Assets/SmashTimeArt/Sprites/Level Design Tool/Animals/Deer_Tool_Preview.png";
	public const string GHOST_ENEMY_TEXTURE 			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Animals/Ghost_Tool_Preview.png";
	public const string MOUSE_ENEMY_TEXTURE 			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Animals/Mouse_Tool_Preview.png";
	public const string OWL_ENEMY_TEXTURE 				= "Assets/SmashTimeArt/Sprites/Level Design Tool/Animals/Owl_Tool_Preview.png";
	public const string PIG_ENEMY_TEXTURE 				= "Assets/SmashTimeArt/Sprites/Level Design Tool/Animals/Pig_Tool_Preview.png";
	public const string RABBIT_ENEMY_TEXTURE 			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Animals/Rabbit_Tool_Preview.png";
	public const string SNAKE_ENEMY_TEXTURE 			= "Assets/SmashTimeArt/Sprites/Level Design Tool/Animals/Snake_Tool_Preview.png";

	/// <summary>
	/// The arrow images sit directly in the Level Design Tool folder, outside any category
	/// subfolder.
	/// </summary>
	public const string UP_ARROW_TEXTURE 				= "Assets/SmashTimeArt/Sprites/Level Design Tool/UpArrow.png";

	public const string DOWN_ARROW_TEXTURE 				= "Assets/SmashTimeArt/Sprites/Level Design Tool/DownArrow.png";

	/// <summary>
	/// Unlike every other constant here, this is a bare file name with no folder path and is not a
	/// preview image.
	/// </summary>
	public const string CUTSCENE1_TAG				= "Cutscene1.mp4";
}
