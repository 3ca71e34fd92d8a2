// The namespace that OptionsMenu.cs and SkinsMenu.cs import; nothing of the game lives in it.
namespace Common
{
}
