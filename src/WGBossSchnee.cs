/*
 * Boss with no custom hooks; it keeps every default behaviour of the base class.
 */
using UnityEngine;

public class WGBossSchnee : WGBoss
{
    public WGBossSchnee()
    {
    }
    
    public WGBossSchnee(WGCharacters boss)
    {
        this.boss = boss;
    }
}
