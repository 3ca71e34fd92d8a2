/*
 * A mystic that counts a protection smash on GameManager, and reports success, when its level is
 * positive and its evolution value reaches the enemy's original life.
 */
using UnityEngine;

public class Protection : Mystic
{
    public Protection() : base(EMYSTIC_TYPE.PROTECTION) { }
    public Protection(string data) : base(data) { }

    public override bool Use(Enemy enemy)
    {
        bool usedDamage = false;
        int life = enemy.OriginalLife;
        if (MysticLevel > 0 && (int)CurrentEvolution >= life)
        {
            GameManager.Instance.ProtectionMysticSmashesCounter++;
            usedDamage = true;
        }
        return usedDamage;
    }
}
