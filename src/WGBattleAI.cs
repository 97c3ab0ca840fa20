using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// WGBattleAI: Handles enemy AI selection/actions
/// </summary>
public class WGBattleAI : MonoBehaviour
{
	//enemy movelist
	public static readonly int ATTACK = 1;
	public static readonly int AID = 2;
	public static readonly int SKIP = 3;

	//reference to battle manager
	public WGBattleManager	battleManager;

	//pointer toward interface
	public WGInterfaceBattle 	gui;

	/// <summary>
	/// Intialize random time seed, get point to battle manager, game interface
	/// </summary>
	void Awake()
	{
		//set the random number generator seed
		UnityEngine.Random.seed = DateTime.UtcNow.Hour*60*60+DateTime.UtcNow.Minute*60+DateTime.UtcNow.Second;
		//get pointer to battle manager
		battleManager = WGBattleManager.Instance;
		//get pointer to gui interface
		gui = GameObject.Find("BattleInterface").GetComponent<WGInterfaceBattle>();
	}

	//the attack function for the computer, ai will return false if it's target is already dead
	public bool Attack(int targetIndex)
	{
		//temporary pointers to current character making action, and target
		WGCharacters cur = battleManager.currentChar;
		WGCharacters tgt = battleManager.targetChar;

		//set the current action for the battle manager
		battleManager.action = ATTACK;

		//initially set attack to not be a critical
		battleManager.critical = false;

		//intialize damage out
		battleManager.damage = 0;

		//temp variables used for damage calc
		int dmg_di = 0;
		int random_seed = 0;
		int crit = 0;
		int evd = 0;
		int arm = 0;

		//use pointers to make code more readable
		if(cur.teamnum == 1)
			tgt = battleManager.team2[targetIndex];
		if(cur.teamnum == 2)
			tgt = battleManager.team1[targetIndex];

		//attacking a dead player, return false and let ai try again
		if(tgt.health <= 0)
			return false;

		//--------PHYSICAL CALCULATIONS-----------
		if(cur.dmg_type == 1)
		{
			//attack class specific calculations
			dmg_di = 200 - cur.str;

			// Range with int bounds excludes the maximum. With str 150, dmg_di is 50 and the roll
			// is 0..549, so damage is 4000 - 500 - r, giving 2951..3500. A str above 200 makes
			// dmg_di negative, which raises damage and narrows the roll.
			random_seed = UnityEngine.Random.Range(0, 500+dmg_di);

			//the larger the difference, the greater the damage
			battleManager.damage = 4000 - (dmg_di*10)-random_seed;

			switch(cur.prof)
			{
				case 1:
					crit = cur.str/20;
					break;
				case 3:
					crit = cur.str/10;
					battleManager.damage+=500;
					break;
				case 4:
					crit = cur.agi/10;
					battleManager.damage+=250;
					break;
				case 2:
					crit = cur.str/5;
					battleManager.damage+=1000;
					break;
			}

			//target specific
			switch(tgt.prof)
			{
				case 1:
					evd = tgt.agi/4;
					break;
				case 4:
					evd = tgt.agi/7;
					break;
				case 5:
					evd = tgt.agi/6;
					break;
			}
		}

		//-------MENTAL CALCULATIONS-------------
		if(cur.dmg_type == 2)
		{
			//attack class specific calculations
			dmg_di = 200 - cur.wis;

			random_seed = UnityEngine.Random.Range(0, 1000+dmg_di);
			// The short cast keeps only the low 16 bits. With wis 150 the roll is 0..1049, giving
			// 3451..4500 before the target's aur*3 is taken off.
			battleManager.damage = (short)(5000 - (dmg_di*10)-random_seed);

			arm = tgt.aur*3;
			battleManager.damage-=arm;

			switch(cur.prof)
			{
				case 5:
					crit = cur.wis/10;
					battleManager.damage+=500;
					break;
				case 6:
					crit = cur.wis/10;
					break;
				case 10:
					crit = cur.wis/5;
					battleManager.damage+=1000;
					break;
			}

			//target specific
			switch(tgt.prof)
			{
				case 6:
					evd = tgt.wis/3;
					break;
				case 9:
					evd = tgt.wis/6;
					break;
				case 7:
					evd = tgt.wis/6;
					break;
				case 4:
					evd = tgt.agi/7;
					break;
			}
		}

		//---------MAGIC CALCULATIONS-----------
		if(cur.dmg_type == 4)
		{
			// The base success chance is 90 percent.
			int magicchance = 90;

			if(cur.injured || cur.debuffed)
				magicchance/=2;

			// Spell success is a percent chance. For example, 90 halves to 45 for an injured or
			// debuffed caster, then aur 200 takes off 20 more. A value of 0 or less never
			// succeeds, because Range(0,100) returns 0..99.
			magicchance-=tgt.aur/10;

			//targets with very high max health cannot be affected by spells
			if(tgt.maxhealth >= 50000)
				magicchance = 0;

			dmg_di = 200 - cur.wis;
			random_seed = UnityEngine.Random.Range(0, 1000+dmg_di);
			// The short cast keeps only the low 16 bits of the result. With wis 150 the base is
			// 2000 - 500 - r with r below 1050, so 451..1500 before the floor of 1. Magic never
			// sets crit or evd, so these attacks never crit or get evaded, and no guard, shield or
			// intercept check below matches dmg_type 4.
			battleManager.damage = (short)(2000 - (dmg_di*10)-random_seed);

			// The floor of 1 makes every magic attack count as a hit in the damage > 0 checks
			// below, even when only a status spell was meant.
			if(battleManager.damage <= 0)
				battleManager.damage = 1;

			switch(cur.prof)
			{
				//stun only
				case 9:
					if(UnityEngine.Random.Range(0,100) < magicchance)
					{
						tgt.stunned = true;
						gui.UpdateLog(tgt.charname + " is stunned!");
					}
					else
					{
						tgt.resisted = true;
						gui.UpdateLog("Stun spell resisted!");
					}
					break;
				//sleep only
				case 7:
					if(UnityEngine.Random.Range(0,100) < magicchance)
					{
						tgt.sleep = true;
						gui.UpdateLog(tgt.charname + " falls asleep!");
					}
					else
					{
						tgt.resisted = true;
						gui.UpdateLog("Sleep spell resisted!");
					}

					break;
				//debuff only
				case 8:
					if(UnityEngine.Random.Range(0,100) < magicchance)
					{
						tgt.debuffed = true;
						gui.UpdateLog(tgt.charname + " is weakened!");
					}
					else
					{
						tgt.resisted = true;
						gui.UpdateLog("Debuff resisted!");
					}

					break;
				//casts whichever of the three spells the character is able to
				case 13:
					// Each spell the caster can use is rolled on its own, so one attack may stun,
					// sleep and debuff together, or log several resists.
					if(cur.canstun)
					{
						if(UnityEngine.Random.Range(0,100) < magicchance)
						{
							tgt.stunned = true;
							gui.UpdateLog(tgt.charname + " is stunned!");
						}
						else
						{
							tgt.resisted = true;
							gui.UpdateLog("Stun spell resisted!");
						}
					}

					if(cur.cansleep)
					{
						if(UnityEngine.Random.Range(0,100) < magicchance)
						{
							tgt.sleep = true;
							gui.UpdateLog(tgt.charname + " falls asleep!");
						}
						else
						{
							tgt.resisted = true;
							gui.UpdateLog("Sleep spell resisted!");
						}
					}

					if(cur.candebuff)
					{
						if(UnityEngine.Random.Range(0,100) < magicchance)
						{
							tgt.debuffed = true;
							gui.UpdateLog(tgt.charname + " is weakened!");
						}
						else
						{
							tgt.resisted = true;
							gui.UpdateLog("Debuff resisted!");
						}
					}

					break;
			}
		}

		//----------RANGED CALCULATIONS-------------
		if(cur.dmg_type == 3)
		{
			//attack class specific calculations
			dmg_di = 200 - cur.str;

			random_seed = UnityEngine.Random.Range(0, 1500+dmg_di);

			//the larger the difference, the greater the damage
			battleManager.damage = 4500 - (dmg_di*10)-random_seed;

			switch(cur.prof)
			{
				case 11:
					crit = cur.agi/10;
					battleManager.damage+=500;
					break;
				case 12:
					crit = cur.str/5;
					battleManager.damage+=1000;
					break;
			}

			//target specific
			switch(tgt.prof)
			{
				case 11:
					evd = tgt.agi/4;
					break;
				case 3:
					evd = tgt.agi/6;
					break;
				case 4:
					evd = tgt.agi/7;
					break;
			}
		}

		//----operations common to all damage formulas-----

		//chance to get critial damage (1.5x damage)
		if(UnityEngine.Random.Range(0,100) < crit)
		{
			// Integer half is added, so 3001 becomes 4501. This runs before the aid bonus and
			// before the attacker's penalties, so those are not multiplied by it.
			battleManager.critical = true;
			battleManager.damage+=(battleManager.damage/2);
		}

		//check for aid of attacker based on damage type
		if((cur.mentalaid && cur.dmg_type == 2) ||
			(cur.physicalaid && cur.dmg_type == 1))
		{
			// The aid bonus is used up here on a physical or mental attack only. Ranged and magic
			// attackers keep their aid flags.
			battleManager.damage+=cur.aid_dmg;

			cur.mentalaid = false;
			cur.physicalaid = false;
			cur.aid_dmg = 0;

			if(cur.teamnum == 1)
				battleManager.dc_aided_flag = true;
		}

		//target is injured, halve evade chance
		if(tgt.injured)
			evd/=2;

		//target is debuffed, reduce evade chance 6x
		if(tgt.debuffed)
			evd/=6;

		//if the target is stunned or asleep, or the character is a ghost, the hit always connects
		if(tgt.stunned || tgt.sleep || cur.cid >= 1000)
			evd=0;

		//target evades, zero damage
		if(UnityEngine.Random.Range(0,100) < evd)
		{
			// An evaded critical is cancelled and also clears the target's injury.
			if(battleManager.critical)
			{
				battleManager.critical = false;
				tgt.injured = false;
			}

			// Professions not listed below evade with no log line and no data-collection count.
			battleManager.damage = 0;

			//blocking
			if(tgt.prof == 1 || tgt.prof == 5)
			{
				gui.UpdateLog(tgt.charname + " blocks!");
				tgt.block = true;

				if(tgt.teamnum == 1)
					battleManager.dc_block+=1;
			}

			//evading
			if(tgt.prof == 11 || tgt.prof == 3)
			{
				gui.UpdateLog(tgt.charname + " evades!");
				if(tgt.teamnum == 1)
					battleManager.dc_evade+=1;
			}

			//stealthing
			if(tgt.prof == 4)
			{
				gui.UpdateLog(tgt.charname + " stealths!");
				tgt.block = true;

				if(tgt.teamnum == 1)
					battleManager.dc_evade+=1;
			}

			//deflecting
			if(tgt.prof == 6 || tgt.prof == 7
				||  tgt.prof == 9)
			{
				gui.UpdateLog(tgt.charname + " deflects!");
				tgt.resisted = true;

				if(tgt.teamnum == 1)
					battleManager.dc_deflect+=1;
			}
		}//if(evd)

		//target has guard this turn, and attack is physical, damage zeroed
		if(tgt.guarded && cur.dmg_type == 1)
		{
			// Guard, shield and intercept still apply after an evasion and are used up either way.
			battleManager.damage = 0;
			tgt.block = true;
			gui.UpdateLog("Attack was blocked!");
			tgt.guarded = false;

			if(tgt.teamnum == 1)
				battleManager.dc_block+=1;
		}

		//target has shield this turn, and attack is mental, damage zeroed
		if(tgt.shielded && cur.dmg_type == 2)
		{
			battleManager.damage = 0;
			tgt.resisted = true;
			gui.UpdateLog("Spell was deflected!");
			tgt.shielded = false;

			if(tgt.teamnum == 1)
				battleManager.dc_deflect+=1;
		}

		//target has intercept this turn, and attack is ranged, damage zeroed
		if(tgt.intercepted && cur.dmg_type == 3)
		{
			battleManager.damage = 0;
			tgt.intercepted = true;
			gui.UpdateLog("Attack was intercepted!");
			tgt.intercepted = false;

			if(tgt.teamnum == 1)
				battleManager.dc_evade+=1;
		}

		//some classes set the target to 'injured' on a hit
		if(battleManager.damage > 0)
		{
			// This runs before the attacker's own penalties, so it uses the damage before they are
			// applied.
			if(cur.prof == 1 || cur.prof == 11)
				tgt.injured = true;
		}

		//hit, and character is injured, we need to half the damage field
		if(cur.injured)
		{
			// The attacker's injured and debuffed flags are cleared even when the attack missed.
			// Both together divide by 12, so 3000 becomes 250.
			battleManager.damage/=2;
			cur.injured = false;
		}

		//hit, and character is debuffed, we need to sixth the damage field
		if(cur.debuffed)
		{
			battleManager.damage/=6;
			cur.debuffed = false;
		}

		string colour = "[FFFFFF]";

		if(battleManager.critical)
			colour = "[FFFF00]";

		// Red for prof 1 and 11 overrides the yellow critical colour. The [-] tag closes the
		// colour.
		if(cur.prof == 1 || cur.prof == 11)
			colour = "[FF0000]";

		//attack succcessfully goes through
		if(battleManager.damage > 0)
		{
			// This method never lowers tgt.health. The damage is left in battleManager.damage, and
			// this comparison only picks the log text.
			if(battleManager.damage < tgt.health)
			{
				//attack deals damage, but does not kill target
				gui.UpdateLog(tgt.charname + " is hit for "+colour+
				battleManager.damage.ToString("n0")+"[-]!");
			}
			else
			{
				//attack kills the target
				gui.UpdateLog(tgt.charname + " has been defeated! (" + 
				battleManager.damage.ToString("n0")+")");
			}

			//increment damage/aid data collection for leveling algorithm
			if(battleManager.dc_aided_flag)
			{
				// The flag is set only by team 1 attackers that used an aid. It is counted only
				// once damage actually goes through.
				battleManager.dc_aided++;
				battleManager.dc_aided_flag = false;
			}
		}

		//-------------SENDING TARGET BACK TO ARRAYS-------
		//copy target back to the arrays
		if(cur.teamnum == 1)
		{
			// A team 1 attacker hits team2 and a team 2 attacker hits team1, matching the
			// selection at the top.
			battleManager.team2[targetIndex] = tgt;
			battleManager.targetChar = battleManager.team2[targetIndex];

			//-----------DATA COLLECTION FOR LEVELING------------
			//critical
			if(battleManager.critical && battleManager.damage > 0)
				battleManager.dc_criticals++;

			//one shot
			if(tgt.health == tgt.maxhealth && battleManager.damage >= tgt.maxhealth)
			{
				// This counts only when the target was at full health before the hit.
				battleManager.dc_oneshot++;
				Debug.Log("ONESHOT PERFORMED");
			}
		}

		if(cur.teamnum == 2)
		{
			battleManager.team1[targetIndex] = tgt;
			battleManager.targetChar = battleManager.team1[targetIndex];
		}

		return true;
	}

	//the aid function, enemy healing and buffing
	public bool Aid(int targetIndex)
	{
		//temporary pointers to current character making action, and target
		WGCharacters cur = battleManager.currentChar;
		WGCharacters tgt = battleManager.targetChar;

		//set the current action for the battle manager
		battleManager.action = AID;

		//temp variables used for heal/aid calcs
		int aid_di;
		int random_seed = 0;
		int crit = 0;
		string colour = "[FFFFFF]";

		//initailly set to no critical
		battleManager.critical = false;

		//use pointers to make code more readable
		if(cur.teamnum == 1)
			tgt = battleManager.team1[targetIndex];
		if(cur.teamnum == 2)
			tgt = battleManager.team2[targetIndex];

		//aiding a dead player, return false and let ai try again
		if(tgt.health <= 0)
			return false;

		//these characters cant aid
		switch(cur.prof)
		{
			// These professions are refused before any state changes.
			case 2:
			case 4:
			case 10:
			case 12:
				gui.UpdateLog("invalid, class cannot aid, try attacking");
				return false;
		}

		//each class has a different aid type

		//guard
		if(cur.prof == 1 || cur.prof == 5)
		{
			// A repeated guard returns false, and AIBegin then skips the turn.
			if(tgt.guarded)
			{
				//if target has already been aided, invalid action
				gui.UpdateLog("Target is already guarded, try again");
				return false;
			}
			//aid target
			tgt.guarded = true;
			gui.UpdateLog(tgt.charname + " is now guarded!");
		}

		//shield
		if(cur.prof == 6)
		{
			if(tgt.shielded)
			{
				gui.UpdateLog("Target is already shielded, try again");
				return false;
			}
			//aid target
			tgt.shielded = true;
			gui.UpdateLog(tgt.charname + " is now shielded!");
		}

		//intercept
		if(cur.prof == 11)
		{
			if(tgt.intercepted)
			{
				gui.UpdateLog("Target is already intercepted, try again");
				return false;
			}
			//aid target
			tgt.intercepted = true;
			gui.UpdateLog(tgt.charname + " is now protected!");
		}

		//strong heal (wisdom based calculation)
		if(cur.prof == 8)
		{
			aid_di = 200 - cur.wis;

			random_seed = UnityEngine.Random.Range(0, 500+aid_di);
			// With wis 150, aid_di is 50 and the roll is 0..549, giving 4951..5500 before
			// penalties. Unlike Attack, the critical here is rolled after the penalties.
			battleManager.heal = 6000 - (aid_di*10)-random_seed;

			if(cur.injured) //injured, half entire heal
			{
				battleManager.heal/=2;
				cur.injured = false;
			}

			if(cur.debuffed) //debuffed, six entire heal
			{
				battleManager.heal/=6;
				cur.debuffed = false;
			}

			//removing any afflictions on targets
			tgt.injured = false;
			tgt.debuffed = false;
			tgt.stunned = false;
			tgt.sleep = false;

			//chance of critical heal (wis based)
			crit = cur.wis/10;

			if(UnityEngine.Random.Range(0,100) < crit)
			{
				battleManager.critical = true;
				battleManager.heal+=(battleManager.heal/2);
			}

			//apply the heal
			if(tgt.health+battleManager.heal > tgt.maxhealth)
			{
				// The heal value is cut back to the real gain so the log and later reads match the
				// capped health.
				battleManager.heal = tgt.maxhealth-tgt.health; //just past max heal during calc, just set back to actual healed amt
				tgt.health = tgt.maxhealth;
			}
			else
				tgt.health+= battleManager.heal;

			if(battleManager.critical)
				colour = "[00FF00]";

			//display the action
			gui.UpdateLog(tgt.charname + " is healed for " + colour +
			battleManager.heal.ToString("n0")+"[-]");

			if(tgt.teamnum == 1)
				battleManager.dc_heal+=1;
		}

		//lighter heal (similar to the above, smaller amount)
		if(cur.prof == 3)
		{
			aid_di = 200 - cur.wis;

			random_seed = UnityEngine.Random.Range(0, 250+aid_di);
			// With wis 150 this gives 4500 - 500 - r, with r below 300, so 3701..4000.
			battleManager.heal = 4500 - (aid_di*10)-random_seed;

			if(cur.injured) //injured, half entire heal
			{
				battleManager.heal/=2;
				cur.injured = false;
			}

			if(cur.debuffed) //debuffed, six entire heal
			{
				battleManager.heal/=6;
				cur.debuffed = false;
			}

			//removing any afflictions on targets
			tgt.injured = false;
			tgt.debuffed = false;
			tgt.stunned = false;
			tgt.sleep = false;

			//chance of critical heal (wis based)
			crit = cur.wis/20;

			if(UnityEngine.Random.Range(0,100) < crit)
			{
				battleManager.critical = true;
				battleManager.heal+=(battleManager.heal/2);
			}

			//apply the heal
			if(tgt.health+battleManager.heal > tgt.maxhealth)
			{
				battleManager.heal = tgt.maxhealth-tgt.health; //just past max heal during calc, just set back to actual healed amt
				tgt.health = tgt.maxhealth;
			}
			else
				tgt.health+= battleManager.heal;

			if(battleManager.critical)
				colour = "[00FF00]";

			//display the action
			gui.UpdateLog(tgt.charname + " is healed for " + colour +
			battleManager.heal.ToString("n0")+"[-]");

			if(tgt.teamnum == 1)
				battleManager.dc_heal+=1;
		}

		//wizard aid mental damage (validity is checked)
		if(cur.prof == 9)
		{
			// This refuses an ally who already holds a mental aid, as well as non-mental damage
			// types.
			if(tgt.mentalaid || tgt.dmg_type != 2)
			{
				gui.UpdateLog("Invalid, Wizards cannot aid non mental damage type classes, try again!");
				return false;
			}

			//calculate aid amt based on wisdom, max of 7000
			aid_di = 200 - cur.wis;

			random_seed = UnityEngine.Random.Range(0, 500+aid_di);
			// With wis 150 this gives 7000 - 500 - r, with r below 550, so 5951..6500. The bonus
			// is added to the ally's next physical or mental attack.
			tgt.aid_dmg = 7000 - (aid_di*10)-random_seed;

			// Injury is cleared at no cost to the aid.
			if(cur.injured) //injured, no penalty
				cur.injured = false;

			if(cur.debuffed) //debuffed, 4x penalty
			{
				tgt.aid_dmg/=4;
				cur.debuffed = false;
			}

			//sets aid status
			tgt.mentalaid = true;
			battleManager.aided = true;

			//status message
			gui.UpdateLog(tgt.charname + " is now aided!");
		}//wizard

		//mage aid physical damage (validity is checked)
		if(cur.prof == 7)
		{
			if(tgt.physicalaid || tgt.dmg_type != 1)
			{
				gui.UpdateLog("Invalid, Mages cannot aid non physical damage type classes, try again!");
				return false;
			}

			//calculate aid amt based on wisdom, max of 8000
			aid_di = 200 - cur.wis;

			random_seed = UnityEngine.Random.Range(0, 1000+aid_di);
			tgt.aid_dmg = 8000 - (aid_di*10)-random_seed;

			if(cur.injured) //injured, no penalty
				cur.injured = false;

			if(cur.debuffed) //debuffed, 4x penalty
			{
				tgt.aid_dmg/=4;
				cur.debuffed = false;
			}

			//sets aid status
			tgt.physicalaid = true;
			battleManager.aided = true;

			//status message
			gui.UpdateLog(tgt.charname + " is now aided!");
		}//mage

		//-------------SENDING TARGET BACK TO ARRAYS-------
		//copy target back to the arrays
		if(cur.teamnum == 1)
		{
			battleManager.team1[targetIndex] = tgt;
			battleManager.targetChar = battleManager.team1[targetIndex];
		}

		if(cur.teamnum == 2)
		{
			battleManager.team2[targetIndex] = tgt;
			battleManager.targetChar = battleManager.team2[targetIndex];
		}

		return true;
	}

	//////////////////////////////////////////////////////////////////////////////////////////////////
	//---- AI FUNCTIONS -----
	//////////////////////////////////////////////////////////////////////////////////////////////////

	//---AIBegin--- The initial call to begin looking for the best move and best target
	public void AIBegin()
	{
		int target = 0;
		bool complete = false;

		//only act if any of the opposing characters are active (not dead, stunned or asleep)
		if(AnyActive())
		{
			//perform the best move, aid/attack, stick to it
			if(BestMove() == ATTACK)
			{
				//attack, loop because target may be dead
				//AI Level possibility, 0: all random, 1: some randomness, 2: all targeting
				do
				{
					// The retry ends only when a living index is rolled. AnyActive checked that
					// team1 still has a living character, and that assumes the attacker targets
					// team1.
					if((battleManager.ai_level == 0) || (battleManager.playmode == 0))
					{
						target = UnityEngine.Random.Range(0,4);
						complete = Attack(target);
					}
					else if(battleManager.ai_level == 1)
					{
						// The roll is 0..9, so 30% of the time index 0, 1 or 2 is attacked
						// directly (never index 3). Otherwise BestTarget picks the target.
						target = UnityEngine.Random.Range(0,10);
						if((target <= 2)&&(target >= 0))
							complete = Attack(target);
						else
							complete = Attack(BestTarget());
					}
					else if(battleManager.ai_level == 2)
					{
						complete = Attack(BestTarget());

						//eventually, all targets end up being dead, skip the action
						if(!complete)
						{
							battleManager.action = 0;
							battleManager.skip = true;
							complete = true;
						}
					}
				}while(complete == false);
			}
			else
			{
				//aid, only possibility is targeting the best ally
				complete = Aid(BestAlly());

				// A failed aid skips the turn instead of retrying or falling back to an attack.
				if(!complete)
				{
					battleManager.action = 0;
					battleManager.skip = true;
				}
			}
		}
	}//AIBegin()

	//AnyActive: Returns true if there are any active characters on the opposing team (not dead, stunned or asleep)
	public bool AnyActive()
	{
		bool ok = false;

		// Only team1 is checked, always as four slots.
		for(int i = 0; i < 4; i++)
		{
			if((battleManager.team1[i].health > 0) && !battleManager.team1[i].stunned &&
				!battleManager.team1[i].sleep)
				ok = true;
		}

		return ok;
	}


	//BestTarget: The best target to attack is determined based off the attacker's profession. Returns index
	//of the best target to attack for the ai.
	public int BestTarget()
	{
		WGCharacters tmp;

		// Only living, awake, unstunned targets are listed. AnyActive keeps this list from being
		// empty, so the targetList[0] fallbacks below do not throw.
		List<WGCharacters> targetList = new List<WGCharacters>();

		int i = 0;

		//collect every target that can be hit
		for(i = 0; i < 4; i++)
		{
			if((battleManager.team1[i].health > 0) && !battleManager.team1[i].stunned &&
				!battleManager.team1[i].sleep)
			{
				targetList.Add(battleManager.team1[i]);
			}
		}

		//simple bubble sort, very inefficient but list is small, weakest to strongest
		for(i = 0; i < targetList.Count; i++)
		{
			// Sorted by ascending health, so [0] is the weakest and [Count-1] the strongest.
			for(int j = 0; j < targetList.Count-1; j++)
			{
				WGCharacters left = targetList[j];
				WGCharacters right = targetList[j+1];

				if(left.health > right.health)
				{
					tmp = targetList[j];

					targetList[j] = right;

					targetList[j+1] = tmp;
				}
			}
		}

		if(battleManager.currentChar.prof == 2)
		{
			//step 1, weakest non guarded target that isn't def type 1
			for(i = 0; i < targetList.Count; i++)
			{
				tmp = targetList[i];
				if((tmp.def_type != 1) && !tmp.guarded)
					return TargetNum(tmp);
			}

			//step 2, weakest def type 0 target
			for(i = 0; i < targetList.Count; i++)
			{
				tmp = targetList[i];
				if(tmp.def_type == 0)
					return TargetNum(tmp);
			}

			//fallback 1, weakest target that isn't def type 1
			for(i = 0; i < targetList.Count; i++)
			{
				tmp = targetList[i];
				if(tmp.def_type != 1)
					return TargetNum(tmp);
			}

			//fallback 2, just hit the weakest target
			return TargetNum(targetList[0]);

		}

		if((battleManager.currentChar.prof == 1)  || (battleManager.currentChar.prof == 3) ||
			(battleManager.currentChar.prof == 4))
		{
			//character is aided
			if(battleManager.currentChar.physicalaid == true)
			{
				for(i = 0; i < targetList.Count; i++)
				{
					tmp = targetList[i];

					if((tmp.def_type != 1) && !tmp.guarded)
						return TargetNum(tmp);
				}
			}//character aided, attack appropriately
			else
			{
				for(i = 0; i < targetList.Count; i++)
				{
					tmp = targetList[i];
					if(tmp.def_type == 0)
						return TargetNum(tmp);
				}
			}

			//fallback 1, weakest target that isn't def type 1
			for(i = 0; i < targetList.Count; i++)
			{
				tmp = targetList[i];
				if(tmp.def_type != 1)
					return TargetNum(tmp);
			}

			//fallback, the weakest target
			return TargetNum(targetList[0]);

		}

		if(battleManager.currentChar.prof == 11 || battleManager.currentChar.prof == 12)
		{
			for(i = 0; i < targetList.Count; i++)
			{
				tmp = targetList[i];
				if(tmp.def_type == 0)
					return TargetNum(tmp);
			}

			for(i = 0; i < targetList.Count; i++)
			{
				tmp = targetList[i];
				if(tmp.def_type != 3)
					return TargetNum(tmp);
			}

			//fallback, default, attack the weakest option
			return TargetNum(targetList[0]);

		}

		if(battleManager.currentChar.prof == 5 || battleManager.currentChar.prof == 6)
		{
			if(battleManager.currentChar.mentalaid)
			{
				for(i = 0; i < targetList.Count; i++)
				{
					tmp = targetList[i];

					if((tmp.def_type != 2) && !tmp.shielded)
						return TargetNum(tmp);

					// This is reached only when the check above failed for the same target.
					if(tmp.def_type == 0)
						return TargetNum(tmp);
				}
			}

			for(i = 0; i < targetList.Count; i++)
			{
				tmp = targetList[i];

				if(tmp.def_type != 2)
					return TargetNum(tmp);
			}

			//hit the weakest character available
			return TargetNum(targetList[0]);

		}

		if(battleManager.currentChar.prof == 8)
		{
			for(i = 0; i < targetList.Count; i++)
			{
				tmp = targetList[i];

				// Targets holding an unused aid bonus come first.
				if(!tmp.debuffed && (tmp.aid_dmg > 0))
					return TargetNum(tmp);
			}

			for(i = 0; i < targetList.Count; i++)
			{
				tmp = targetList[i];

				if(!tmp.debuffed)
				{
					if((tmp.prof == 10) ||
						(tmp.prof == 2) ||
						(tmp.prof == 12))
					return TargetNum(tmp);
				}
			}

			for(i = 0; i < targetList.Count; i++)
			{
				tmp = targetList[i];

				if(!tmp.debuffed)
					return TargetNum(tmp);
			}

			//fallback, the strongest target
			return TargetNum(targetList[targetList.Count-1]);

		}

		if(battleManager.currentChar.prof == 7 || battleManager.currentChar.prof == 9)
		{
			for(i = 0; i < targetList.Count; i++)
			{
				tmp = targetList[i];

				// Targets holding an unused aid bonus come first.
				if(tmp.aid_dmg > 0)
					return TargetNum(tmp);
			}

			for(i = 0; i < targetList.Count; i++)
			{
				tmp = targetList[i];

				if(tmp.def_type == 0)
					return TargetNum(tmp);
			}

			for(i = 0; i < targetList.Count; i++)
			{
				tmp = targetList[i];

				if(tmp.dmg_type == 4)
					return TargetNum(tmp);
			}

			//fallback, the strongest target
			return TargetNum(targetList[targetList.Count-1]);

		}

		//if no classes, just general fallback for everyone
		return TargetNum(targetList[0]);

	}//bestTarget()

	//returns true if the opposing team has more characters left than this ai's team
	public bool Losing()
	{
		// This is true when team 1 has more characters left than team 2.
		return (battleManager.t1count > battleManager.t2count) ? true : false;
	}

	//returns best move pertaining to character/class with its current state
	public int BestMove()
	{
		//used for aids
		bool cond = false;
		// An ally at or below this health, and still alive, counts as needing help.
		int threshold = 5000;

		//already aided, use it
		if(battleManager.currentChar.mentalaid || battleManager.currentChar.physicalaid)
			return ATTACK;

		//if we are losing, do not aid, go for the kill
		if(Losing() && battleManager.currentChar.dmg_type != 4)
			return ATTACK;

		//if only one left, attack to try to get the win
		if((battleManager.t1count == 1) || (battleManager.t2count == 1))
			return ATTACK;

		//then continue with class-specific operations, determining whether to attack or aid
		switch(battleManager.currentChar.prof)
		{
			//handling non aiding types
			case 2:
			case 4:
			case 10:
			case 12:
				return ATTACK;
			case 1:
				// Guarding is chosen only when the opponent still has a living physical attacker,
				// an unguarded ally is at or below the threshold, and team2 holds a healer.
				if(HasPhysical())
				{
					//first check for those below range, and if one of the targets is healer alive...
					for(int i = 0; i < battleManager.numEnemies; i++)
					{
						if((battleManager.team2[i].health > 0) && (battleManager.team2[i].health <= threshold) &&
							 !battleManager.team2[i].guarded)
							cond = true;
					}

					if(cond && HealerAlive())
						return AID;
					//...end check

					return ATTACK;
				}
				// The break falls through to the final return ATTACK.
				break;

			case 5:
				if(HasPhysical())
				{
					//first check for those below range, and if one of the targets is healer alive...
					for(int i = 0; i < battleManager.numEnemies; i++)
					{
						if((battleManager.team2[i].health > 0) && (battleManager.team2[i].health <= threshold) &&
							 !battleManager.team2[i].guarded)
							cond = true;
					}

					if(cond && HealerAlive())
						return AID;
					//...end check

					return ATTACK;
				}
				break;
			case 11:
				if(HasRanged())
				{
					//first check for those below range, and if one of the targets is healer alive...
					for(int i = 0; i < battleManager.numEnemies; i++)
					{
						if((battleManager.team2[i].health > 0) && (battleManager.team2[i].health <= threshold) &&
							 !battleManager.team2[i].intercepted)
							cond = true;
					}

					if(cond && HealerAlive())
						return AID;
					//...end check

					return ATTACK;
				}
				break;
			case 6:
				if(HasMental())
				{
					//first check for those below range, and if one of the targets is healer alive...
					for(int i = 0; i < battleManager.numEnemies; i++)
					{
						if((battleManager.team2[i].health > 0) && (battleManager.team2[i].health <= threshold) &&
							 !battleManager.team2[i].shielded)
							cond = true;
					}

					if(cond && HealerAlive())
						return AID;
					//...end check

					return ATTACK;
				}
				break;


			//healers
			case 3:
			case 8:
				for(int i = 0; i < battleManager.numEnemies; i++)
				{
					if((battleManager.team2[i].health > 0) && (battleManager.team2[i].health <= threshold))
						cond = true;
				}

				if(cond)
					return AID;

				//check for if all are debuffed, if so, aid instead of preforming the same damage
				if(AllDebuffed())
					return AID;

				return ATTACK;
			//damage aiding types, aid only when an opponent is hurt
			case 9:
				for(int i = 0; i < battleManager.numEnemies; i++)
				{
					if((battleManager.team2[i].health > 0) && !battleManager.team2[i].mentalaid && battleManager.team2[i].dmg_type == 2)
						cond = true;
				}

				// The aid must have a valid recipient, and some living opponent must be at or
				// below half health.
				if(cond && EnemyHurt())
					return AID;

				return ATTACK;
			case 7:
				for(int i = 0; i < battleManager.numEnemies; i++)
				{
					if((battleManager.team2[i].health > 0) && !battleManager.team2[i].physicalaid && battleManager.team2[i].dmg_type == 1)
						cond = true;
				}

				if(cond && EnemyHurt())
					return AID;

				return ATTACK;

		}


		//cant match a state, just attack
		return ATTACK;
	}


	//Checks if all players (ONLY PLAYER) are debuffed
	public bool AllDebuffed()
	{
		// This is true when no living opponent other than a magic user remains undebuffed,
		// including when none remain at all.
		bool ok = true;

		for(int i = 0; i < 4; i++)
		{
			if((battleManager.team1[i].health > 0) && !battleManager.team1[i].debuffed &&
				(battleManager.team1[i].dmg_type != 4))
				ok = false;
		}

		return ok;
	}

	//checks if any players have 50% hp
	public bool EnemyHurt()
	{
		bool ok = false;

		for(int i = 0; i < 4; i++)
		{
			// Integer half: maxhealth 9001 gives 4500.
			if((battleManager.team1[i].health > 0) && battleManager.team1[i].health <= battleManager.team1[i].maxhealth/2)
				ok = true;
		}

		return ok;
	}

	//returns true if this ai's team has a healer
	public bool HealerAlive()
	{
		bool ok = false;

		// This scans team2 by profession only.
		for(int i = 0; i < battleManager.numEnemies; i++)
		{
			if(battleManager.team2[i].prof == 8 ||
				battleManager.team2[i].prof == 3)
			{
				ok = true;
			}
		}

		return ok;
	}

	public bool HasPhysical()
	{
		bool ok = false;

		for(int i = 0; i < 4; i++)
		{
			if((battleManager.team1[i].health > 0) && (battleManager.team1[i].dmg_type == 1))
				ok = true;
		}

		return ok;
	}

	public bool HasMental()
	{
		bool ok = false;

		for(int i = 0; i < 4; i++)
		{
			if((battleManager.team1[i].health > 0) && (battleManager.team1[i].dmg_type == 2))
				ok = true;
		}

		return ok;
	}

	public bool HasRanged()
	{
		bool ok = false;

		for(int i = 0; i < 4; i++)
		{
			if((battleManager.team1[i].health > 0) && (battleManager.team1[i].dmg_type == 3))
				ok = true;
		}

		return ok;
	}

	//BestAlly: The best candidate character to aid is determined based off the AI's profession. Returns index
	//of the best ally to aid.
	public int BestAlly()
	{
		WGCharacters tmp;

		// Only living allies are listed. If none are alive, team[0] at the end throws.
		List<WGCharacters> team = new List<WGCharacters>();

		int i = 0;

		//collect living allies
		for(i = 0; i < battleManager.numEnemies; i++)
		{
			if(battleManager.team2[i].health > 0)
				team.Add(battleManager.team2[i]);
		}

		//simple bubble sort, very inefficient but list is small
		for(i = 0; i < team.Count; i++)
		{
			// Sorted by descending missing health, so [0] is the ally missing the most.
			for(int j = 0; j < team.Count-1; j++)
			{
				WGCharacters left = team[j];
				WGCharacters right = team[j+1];

				//sorting based on most missing health, not weakest
				if((left.maxhealth - left.health) < (right.maxhealth - right.health))
				{
					tmp = team[j];

					team[j] = right;

					team[j+1] = tmp;
				}
			}
		}

		//guard
		if((battleManager.currentChar.prof == 1) ||
			(battleManager.currentChar.prof == 5))
		{
			for(i = 0; i < team.Count; i++)
			{
				tmp = team[i];
				// If every ally is already guarded, the fallback returns one that is guarded and
				// Aid then refuses it.
				if(!tmp.guarded)
					return AllyNum(tmp);
			}
		}

		//intercept
		if(battleManager.currentChar.prof == 11)
		{
			for(i = 0; i < team.Count; i++)
			{
				tmp = team[i];
				if(!tmp.intercepted)
					return AllyNum(tmp);
			}
		}

		//shield
		if(battleManager.currentChar.prof == 6)
		{
			for(i = 0; i < team.Count; i++)
			{
				tmp = team[i];
				if(!tmp.shielded)
					return AllyNum(tmp);
			}
		}

		//wizard aid mental damage
		if(battleManager.currentChar.prof == 9)
		{
			for(i = 0; i < team.Count; i++)
			{
				tmp = team[i];
				// Allies above 5000 health are tried first.
				if(!tmp.mentalaid && (tmp.dmg_type == 2) && (tmp.health > 5000))
					return AllyNum(tmp);
			}

			for(i = 0; i < team.Count; i++)
			{
				tmp = team[i];
				if(!tmp.mentalaid && (tmp.prof == 10))
					return AllyNum(tmp);
			}

			for(i = 0; i < team.Count; i++)
			{
				tmp = team[i];
				if(!tmp.mentalaid && (tmp.prof == 5))
					return AllyNum(tmp);
			}

			for(i = 0; i < team.Count; i++)
			{
				tmp = team[i];
				if(!tmp.mentalaid && (tmp.dmg_type == 2))
					return AllyNum(tmp);
			}

		}

		//mage aid physical damage
		if(battleManager.currentChar.prof == 7)
		{
			for(i = 0; i < team.Count; i++)
			{
				tmp = team[i];
				if(!tmp.physicalaid && (tmp.dmg_type == 1) && (tmp.health > 5000))
					return AllyNum(tmp);
			}

			for(i = 0; i < team.Count; i++)
			{
				tmp = team[i];
				if(!tmp.physicalaid && (tmp.prof == 2))
					return AllyNum(tmp);
			}

			for(i = 0; i < team.Count; i++)
			{
				tmp = team[i];
				if(!tmp.physicalaid && (tmp.prof == 4))
					return AllyNum(tmp);
			}

			for(i = 0; i < team.Count; i++)
			{
				tmp = team[i];
				if(!tmp.physicalaid && (tmp.dmg_type == 1))
					return AllyNum(tmp);
			}
		}

		//healers
		if((battleManager.currentChar.prof == 8) ||
			(battleManager.currentChar.prof == 3))
		{
			//afflications first
			for(i = 0; i < team.Count; i++)
			{
				tmp = team[i];

				if((tmp.injured || tmp.debuffed))
				{
					if(tmp.dmg_type != 4)
						return AllyNum(tmp);
				}
			}
		}

		//fallback, the ally missing the most health
		return AllyNum(team[0]);
	}

	//AllyNum: returns the index of the ai team's character c
	public int AllyNum(WGCharacters c)
	{
		for(int i = 0; i < battleManager.numEnemies; i++)
		{
			if(battleManager.team2[i] == c)
				return i;
		}

		// It returns 0 when the character is not found in team2.
		return 0;
	}

	//TargetNum: returns the index of the opposing team's character c
	public int TargetNum(WGCharacters c)
	{
		for(int i = 0; i < 4; i++)
		{
			if(battleManager.team1[i] == c)
				return i;
		}

		// It returns 0 when the character is not found in team1.
		return 0;
	}
}
