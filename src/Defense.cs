/*
 * A mystic that smashes enemies only when its level is positive and its evolution value is at
 * least the enemy's original life.
 */
using UnityEngine;

public class Defense : Mystic
{
    public Defense() : base(EMYSTIC_TYPE.DEFENSE) {}
    public Defense(string data) : base(data) { }

    public override bool Use(Enemy enemy)
    {
		int life = enemy.OriginalLife;
        if (MysticLevel <= 0 || (int)CurrentEvolution < life)
            return false;
		// The enemy's original life is passed to the hero's SmashAllEnemys.
		GameManager.Instance.Hero.SmashAllEnemys(life);
        return true;
    }
}
