// The namespace that FMODLoader.cs imports; nothing of the game lives in it.
namespace SmashTime_Library
{
}
