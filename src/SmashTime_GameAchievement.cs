/*
 * Base for the game's achievements. It seeds progress from the value PlayerData stores under the
 * id and remembers both the current hero and the hero the achievement belongs to. Subclasses
 * subscribe through AddPointer in their constructors only when not Completed, and chain
 * base.AddPointer, which saves on loading completion and tracks hero changes. RemovePointer undoes
 * both.
 */
using UnityEngine;

public class SmashTime_GameAchievement : GameAchievement
{
	protected EHERO_TYPE _currentHero;

	protected SmashTime_GameAchievement(int id, string storeID, EHERO_TYPE hero, int goal) : base(id, storeID, goal, PlayerData.GetAchievementValue(id))
	{
		_currentHero = PlayerData.CurrentHero;
		HeroType = hero;
	}

	public EHERO_TYPE HeroType { get; protected set; }

	public override void SaveData()
	{
		_currentHero = PlayerData.CurrentHero;
		// Skips the write when progress has not changed since the last save, so repeated calls do
		// not resend the same value.
		if (_currentValue == _oldValue)
		{
			return;
		}
		_oldValue = _currentValue;
		PlayerData.SetAchievementValue(ID, CurrentValue);
		GameServicesManager.Instance.UpdateAchievement(this);
	}

	protected override bool ValueChangeCheck(int value)
	{
		// Returns true whenever the active hero is not this achievement's hero. Otherwise the base
		// rule decides.
		return _currentHero != HeroType || base.ValueChangeCheck(value);
	}

	protected override void AddPointer()
	{
		Loader.EventLoadingComplete += SaveData;
		PlayerData.EventHeroChanged += HeroChanged;
	}

	protected override void RemovePointer()
	{
		Loader.EventLoadingComplete -= SaveData;
		PlayerData.EventHeroChanged -= HeroChanged;
	}

	public virtual void ShowDescription(tk2dTextMesh mesh)
	{
	}

	private void HeroChanged(EHERO_TYPE hero)
	{
		_currentHero = hero;
	}
}
