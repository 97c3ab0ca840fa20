using UnityEngine;
using SimpleJSON;

/// <summary>
/// A fighter or monster. Champions keep their data stats in base_* and their star-boosted stats in
/// str..spd. Monsters set str..spd directly.
/// </summary>
public class WGCharacters : ScriptableObject
{
    public string charname;
    public int cid;
    
    public int base_str;
    public int base_agi;
    public int base_wis;
    public int base_aur;
    public int base_spd;
    
    //includes all gear bonuses
    public int str;
    public int agi;
    public int wis;
    public int aur;
    public int spd;
    public int roundspd;
    public int aid_dmg;
    
    public int teamnum;
    public int teampos;
    
    public int action;
    
    public int prof;
    
    public int dmg_type;
    public int def_type;
    public int aid_type;
    
    //Customizable Sprites
    public string armoratlas = "WGAtlasArmor1";
    public string wepatlas = "WGAtlasWeapons1";
    public string armorsprite = string.Empty;
    public string wepsprite = string.Empty;
    public string starsprite = string.Empty;
    public string modelsprite = string.Empty;
    public string wepspritebattle = string.Empty;
    
    public bool aid;
    public bool used;
    public int order;   

    //Character values
    public string gender;
    public int cost;
    public int star;
    public int health;
    public int maxhealth;
    public bool guarded;
    
    //Status Effects
    public bool debuffed;
    public bool sleep;
    public bool stunned;
    public bool injured;
    public bool shielded;
    public bool physicalaid;
    public bool mentalaid;
    public bool intercepted;     
    public bool block;
    public bool resisted;
    public bool monster;
    public bool generic;
    public int armorid;
    public int wepid;
    
    //These characters has effects that could be applied
    public bool canstun;
    public bool cansleep;
    public bool candebuff;
    public bool caninjure;
    
    public WGCharacters()
    {
        str = 0;
        agi = 0;
        wis = 0;
        aur = 0;
        spd = 0;
        roundspd = 0;
        aid_dmg = 0;
        
        teamnum = 0;
        teampos = 0;
        
        action = 0;
        
        prof = 0;
        
        dmg_type = 0;
        def_type = 0;
        aid_type = 0;
        order = 0;
        health = 10000;
        maxhealth = 10000;
        guarded = false;
        debuffed = false;
        sleep = false;
        stunned = false;
        injured = false;
        shielded = false;
        physicalaid = false;
        mentalaid = false;
        intercepted = false;
        aid = false;
        used = false;
        gender = "m";
        cost = 0;
    }
    
    /// <summary>
    /// Clears per-battle state only. Stats, identity, order, armorid, wepid and generic are kept,
    /// so a reused object carries those over.
    /// </summary>
    public void Reset()
    {
        roundspd = 0;
        aid_dmg = 0;
        
        teamnum = 0;
        teampos = 0;
        
        action = 0;
        
        guarded = false;
        debuffed = false;
        sleep = false;
        stunned = false;
        injured = false;
        shielded = false;
        physicalaid = false;
        mentalaid = false;
        intercepted = false;
        aid = false;
        used = false;
    }
    
    /// <summary>
    /// Clears status effects and order. Health, aid, used and roundspd are left as they are.
    /// </summary>
    public void Death()
    {
        guarded = false;
        debuffed = false;
        sleep = false;
        stunned = false;
        injured = false;
        shielded = false;
        physicalaid = false;
        mentalaid = false;
        intercepted = false;
        order = 0;
    }
    
    public void MakeCharOnline(JSONNode champion)
    {
        Reset();
        
        // ToString() of a SimpleJSON string node includes the quotes, so they are trimmed.
        // Underscores in names become spaces.
        charname = champion["name"].ToString().Trim(new char[]{'"'});
        charname = charname.Replace("_", " ");
        cid = champion["champid"].AsInt;
        
        prof = WGLib.ClassNameToID(champion["class"].ToString().Trim(new char[]{'"'}));
        // Must run before CalculateRealAttributes, because the star bonuses depend on dmg_type,
        // def_type and prof.
        LoadType();
        
        base_str = champion["str"].AsInt;
        base_agi = champion["agi"].AsInt;
        base_wis = champion["wis"].AsInt;
        base_aur = champion["aur"].AsInt;
        base_spd = champion["spd"].AsInt;
        
        gender = champion["gender"].ToString().Trim(new char[]{'"'});
        
        maxhealth = champion["hp"].AsInt;
        health = champion["hp"].AsInt;
        star = champion["star"].AsInt;
        
        LoadCharacterModel();
        LoadStarSprites();
        
        CalculateRealAttributes();
        
        // Runs after gender is set, because armor sprite names end with the gender letter.
        LoadWeaponModel(champion["weapon"].ToString().Trim(new char[]{'"'}));
        LoadArmorModel(champion["armor"].ToString().Trim(new char[]{'"'}));
    }
    
    /// <summary>
    /// Field layout: [1] name, [2] class name, [3..7] base stats, [8] gender, [9] hp, [10] cost,
    /// [11] star, [12] armor, [13] weapon. A bad stat field throws from int.Parse.
    /// </summary>
    public void MakeChar(string[] wechampion)
    {
        Reset();
        
        charname = wechampion[1];
        charname = charname.Replace("_", " ");
        
        prof = WGLib.ClassNameToID(wechampion[2]);
        LoadType();
        
        base_str = int.Parse(wechampion[3]);
        base_agi = int.Parse(wechampion[4]);
        base_wis = int.Parse(wechampion[5]);
        base_aur = int.Parse(wechampion[6]);
        base_spd = int.Parse(wechampion[7]);
        gender = wechampion[8];
        
        LoadCharacterModel();

        
        // A missing or non-numeric hp or cost keeps the earlier values. If hp parses but cost
        // fails, health is already updated.
        try
        {
            maxhealth = int.Parse(wechampion[9]);
            health = int.Parse(wechampion[9]);
            cost = int.Parse(wechampion[10]);
        }
        catch{}
        
        if (wechampion.Length >= 12)
        {
            // TryParse leaves star at 0 on failure, so it is set back to 1 below. Values other
            // than 1 to 3 keep the previous starsprite.
            bool success = int.TryParse(wechampion[11], out star);
            if (success)
            {
                LoadStarSprites();
            }
            else
            {
                star = 1;
                starsprite = "obj_teamPlayer1Star";
            }
        }
        else
        {
            star = 1;
            starsprite = "obj_teamPlayer1Star";
        }
        
        // Runs after star is final, so the bonus uses the parsed or defaulted star.
        CalculateRealAttributes();
        
        if (wechampion.Length >= 13)
        {
            bool success = int.TryParse(wechampion[12], out armorid);
         
            //if the armor chosen is not an int
            if (!success)
            {
                // A non-numeric id that does not start with 'c' leaves armorid at 0 and keeps the
                // previous atlas and sprite. An empty field throws here.
                if (wechampion[12][0] == 'c')
                {
                    string wechampion_trimmed = wechampion[12].Remove(0,1);
                    armorid = int.Parse(wechampion_trimmed);
                    
                    // Custom armor holds 70 per atlas. c35 goes to WGAtlasCustomArmor1, c70 is
                    // moved back to WGAtlasCustomArmor1, and c71 goes to WGAtlasCustomArmor2.
                    int armor_atlas = armorid/70;
                                        
                    if (armorid == 70)
                    {
                        armor_atlas = armor_atlas - 1;
                    }
                    
                    armoratlas = "WGAtlasCustomArmor" + (armor_atlas + 1).ToString();
                    
                    armorsprite = "u" + wechampion_trimmed + gender;
                }
            }
            else
            {
                armorid = int.Parse(wechampion[12]);
                
                // Standard armor holds 35 per atlas. 34 goes to WGAtlasArmor1, 36 to
                // WGAtlasArmor2, and 140 to WGAtlasArmor4 after the adjustment.
                int armor_atlas = armorid/35;
                
                if (armorid == 140)
                {
                    armor_atlas -= 1;
                }
                
                armoratlas = "WGAtlasArmor" + (armor_atlas + 1).ToString();
                // The sprite is the id plus the gender, e.g. "12f".
                armorsprite = wechampion[12] + gender;
            }
        }
        else
        {
            armoratlas = "WGAtlasArmor1";
            armorid = 0;
            // With no armor field the sprite comes from the class, e.g. prof 3 male gives "3m".
            armorsprite = prof.ToString() + gender;
        }
        
        if (wechampion.Length >= 14)
        {
            bool success = int.TryParse(wechampion[13], out wepid);
         
            //if the weapon chosen is not an int
            if (!success)
            {
                if (wechampion[13][0] == 'c')
                {
                    string wechampion_trimmed = wechampion[13].Remove(0,1);
                    wepid = int.Parse(wechampion_trimmed);
                    
                    // Custom weapons hold 70 per atlas: c69 goes to WGAtlasCustomWeapons1.
                    int weapon_atlas = (wepid/70) + 1;
                    
                    // The "ag" name is the battle sprite and "g" is the other sprite for the same
                    // id.
                    wepsprite = wechampion_trimmed + "g";
                    wepspritebattle = wechampion_trimmed + "ag";
                    wepatlas = "WGAtlasCustomWeapons" + weapon_atlas;
                }
            }
            else
            {
                wepid = int.Parse(wechampion[13]);
                
                int weapon_atlas = (wepid/70) + 1;
                
                // 70, 140 and 210 stay in the lower atlas: 70 goes to WGAtlasWeapons1, 71 to
                // WGAtlasWeapons2.
                if (wepid == 210 || wepid == 140 || wepid == 70)
                {
                    weapon_atlas -= 1;
                }
                
                wepatlas = "WGAtlasWeapons" + weapon_atlas;
                wepsprite = wechampion[13] + "g";
                wepspritebattle = wechampion[13] + "ag";
            }
        }
        else
        {
            wepatlas = "WGAtlasWeapons1";
            wepid = 0;
            wepsprite = prof.ToString() + "g";
            wepspritebattle = prof.ToString() + "ag";
        }
    } //end MakeChar
    
    /// <summary>
    /// Monster stats are used as given, with no star bonus. Here class is a numeric id, not a name.
    /// </summary>
    public void MakeMonsterOnline(JSONNode monster)
    {
        Reset();
        charname = monster["name"].ToString().Trim(new char[]{'"'});
        charname = charname.Replace("_", " ");
        cid = monster["monster_id"].AsInt;
        prof = monster["class"].AsInt;
        
        this.monster = true;
        // Must come after Reset, which zeroes teamnum. Monsters are always team 2.
        teamnum = 2;
        LoadType();
        
        maxhealth = monster["hp"].AsInt;
        health = monster["hp"].AsInt;
        str = monster["str"].AsInt;
        agi = monster["agi"].AsInt;
        wis = monster["wis"].AsInt;
        aur = monster["aur"].AsInt;
        spd = monster["spd"].AsInt;
        
        // Armor and weapon ids are read only for monsters flagged "G". generic is not cleared
        // first, so a reused object keeps an earlier true.
        if (monster["generic"] != null && monster["generic"].ToString().Trim(new char[]{'"'}) == "G")
        {
            generic = true;
            
            if (monster["armor"] != null)
            {
                armorid = monster["armor"].AsInt;
            }
            
            if (monster["weapon"] != null)
            {
                wepid = monster["weapon"].AsInt;
            }
        }
    }
    
    /// <summary>
    /// Field layout: [0] id, [1] class id, [2] hp, [3..7] stats, [8] name, [9] "G" flag, [10]
    /// armor, [11] weapon.
    /// </summary>
    public void LoadMonster(string[] mData)
    {
        Reset();
        health = int.Parse(mData[2]);
        maxhealth = int.Parse(mData[2]);
        cid = int.Parse(mData[0]);
        monster = true;
        teamnum = 2;
        string charname = mData[8];
        charname = charname.Replace("_", " ");
        
        this.charname = charname;
        
        prof = int.Parse(mData[1]);
        str = int.Parse(mData[3]);
        agi = int.Parse(mData[4]);
        wis = int.Parse(mData[5]);
        aur = int.Parse(mData[6]);
        spd = int.Parse(mData[7]);
        
        generic = false;
        if (mData.Length >= 10 && mData[9] == "G")
        {
            generic = true;
            if (mData.Length > 10)
                armorid = int.Parse(mData[10]);
            
            if (mData.Length > 11)
            {
                wepid = int.Parse(mData[11]);
            }
        }
        
        LoadType();
    }
    
    private void LoadType()
    {
        // Ability flags are cleared so only the class sets them. A prof outside 0 to 12 keeps the
        // previous damage, defense and aid types.
        canstun = cansleep = candebuff = caninjure = false;
        switch (prof)
        {
            case 0: //commoner
                LoadType(0, 0, false, 0);                
                break;
            case 1: //knight
                LoadType(1, 1, true, 1);
                caninjure = true;
                break;
            case 2: //mercenary
                LoadType(1, 0, false, 0);
                break;
            case 3: //cleric
                LoadType(1, 3, true, 2);
                
                break;
            case 4: //aod Archer
                LoadType(1, 5, false, 0);
                break;
            case 5: //judge
                LoadType(2, 1, true, 1);                
                break;
            case 6: //unchained
                LoadType(2, 2, true, 3);                
                break;
            case 7: //necromancer
                LoadType(4, 2, true, 4);
                canstun = true;
                break;
            case 8: //mystic
                LoadType(4, 0, true, 2);
                candebuff = true;
                break;
            case 9: //druid
                LoadType(4, 2, true, 5);
                cansleep = true;
                break;
            case 10: //huntress
                LoadType(2, 0, false, 0);             
                break;
            case 11: //barbarian
                LoadType(3, 3, true, 6);
                caninjure = true;                
                break;
            case 12: //gunner
                LoadType(3, 0, false, 0);
                break;
        }
    }
    /*
    'damage' types
	1 = slash
	2 = pierce
	3 = blunt
	4 = radiant
	
	'defense' types
	1 = light
	2 = fort
	3 = endurance
	4 = fire
	5 = moxi
	
	'aid' types
	1 = medicine
	2 = prayer
	3 = endurance
	4 = fire
	5 = moxi
	6 = mediation
    
    LoadType (dmg_type, def_type, aid, aid_type)
    */
    private void LoadType(int dmg_type, int def_type, bool aid, int aid_type)
    {
        this.dmg_type = dmg_type;
        this.def_type = def_type;
        this.aid = aid;
        this.aid_type = aid_type;
    }
    
    private void LoadCharacterModel()
    {
        if (gender == "f")
        {
            // Female models are offset by 12 from male ones. Knight (1) gives "0" for male and
            // "12" for female.
            modelsprite = (prof - 1 + 12).ToString();
        }
        else
        {
            modelsprite = (prof - 1).ToString();
        }
    
    }
    
    private void LoadStarSprites()
    {
        //star level
        switch (star)
        {
            case 1:
            starsprite = "obj_teamPlayer1Star";
            break;
            
            case 2:
            starsprite = "obj_teamPlayer2Stars";
            break;
            
            case 3:
            starsprite = "obj_teamPlayer3Stars";
            break;
        }
    }
    
    //since we can't alter JSON directly, we'll calculate what their attribute would be with their star rating and boost (or not) their original stats, and display their modded stats in real stats
    private void CalculateRealAttributes()
    {
        /*if 'slash' or 'blunt', 100 str bonus
        else 0 str bonus*/
        if (dmg_type == 1 || dmg_type == 3)
        {
            // base_str 200 at star 3 gives 200 + 200 = 400.
            str = base_str + 100*(star - 1);
        }
        else
        {
            str = base_str;
        }
        
        //if 'pierce', 'radiant' or 'classes with wis', base_wis + 100*(star - 1)
        //else 0 wis bonus
        if (dmg_type == 2 || dmg_type == 4 || prof == 3)
        {
            // Cleric (prof 3) gets the wis bonus whatever its damage type.
            wis = base_wis + 100*(star - 1);
        }
        else
        {
            wis = base_wis;
        }
        
        //if 'light' 'endurance' or 'moxi' - agi
        if (def_type == 1 || def_type == 3 || def_type == 5)
        {
            agi = base_agi + 50*(star - 1);
        }
        else
        {
            agi = base_agi;
        }
        
        // Aura and speed always gain 50 per star above 1: star 2 adds 50.
        aur = base_aur + 50*(star - 1);     
        spd = base_spd + 50*(star - 1);
    }
    
    /// <summary>
    /// Unlike MakeChar, armoratlas here is a folder path, not an atlas name.
    /// </summary>
    public void LoadArmorModel(string id)
    {
        // A failed TryParse sets armorid to 0. An id that is not numeric and not 'c'-prefixed
        // keeps the previous atlas and sprite. An empty id throws.
        bool success = int.TryParse(id, out armorid);
        
        if (!success)
        {
            if (id[0] == 'c')
            {
                string id_trimmed = id.Remove(0,1);
                armorid = int.Parse(id_trimmed);                
                armoratlas = "Armor/Custom/";                
                armorsprite = "u" + id_trimmed + gender;
            }
        }
        else
        {
            armorid = int.Parse(id);          
            armoratlas = "Armor/";           
            armorsprite = id + gender;
        }
    }
    
    public void LoadWeaponModel(string id)
    {
        // A failed TryParse sets wepid to 0. An id that is not numeric and not 'c'-prefixed keeps
        // the previous sprites. An empty id throws.
        bool success = int.TryParse(id, out wepid);
     
        //if the weapon chosen is not an int
        if (!success)
        {
            if (id[0] == 'c')
            {
                string id_trimmed = id.Remove(0,1);
                wepid = int.Parse(id_trimmed);                    
                wepsprite = id_trimmed + "g";
                wepspritebattle = id_trimmed + "ag";
                wepatlas = "Weapons-Custom/";
            }
        }
        else
        {
            wepid = int.Parse(id);
            
            wepatlas = "Weapons/";
            
            wepsprite = id + "g";
            wepspritebattle = id + "ag";
        }
    }
}
