/*
 * Boss that deals radiant damage and cannot be stunned, slept or debuffed. It heals instead of
 * taking damage from attackers whose damage type is 2, and it doubles the damage of its own
 * attacks.
 */
using UnityEngine;

public class WGBossPoine : WGBoss
{
    public WGBossPoine()
    {
    }
    
    public WGBossPoine(WGCharacters boss)
    {
        this.boss = boss;
    }
    
    public override void OnBossInit()
    {
        base.OnBossInit();
        
        boss.dmg_type = 4; //Radiant damage
        
        boss.canstun = false;
        boss.cansleep = false;
        boss.candebuff = false;
        
        /*
         * Boss ability:
        
         Heals from pierce attacks
         * Does 2x damage
         * 
         * 
         * OnPlayerAttack
         * 
         * OnAttack
        
         */
    }
    
    public override void OnPlayerAttack()
    {
        bmanager = WGBattleManager.Instance;
        // Negating the pending damage turns the hit into healing, e.g. 150 becomes -150, and the
        // log negates it again to show 150.
        if (bmanager.currentChar.dmg_type == 2) {
            bmanager.damage = -(bmanager.damage);
            
            string msg = string.Format ("{0} absorbs {1}'s attack and [00FF00]heals for {2}[-]!", bmanager.targetChar.charname, bmanager.currentChar.charname, -bmanager.damage);
            bmanager.gui.UpdateLog (msg);
        }
    }
    
    public override void OnAttack()
    {
        // Relies on bmanager having been cached by OnBossInit; e.g. 300 pending damage becomes 600
        // before it is logged.
        bmanager.damage *= 2;
        string msg = string.Format ("{0} is hit for [FF0000]{1}[-] damage!", bmanager.targetChar.charname, bmanager.damage);
        bmanager.gui.UpdateLog (msg);
    }
}
