/*
 * Drops a character card dragged across the team setup screen into a team slot, using NGUI press
 * events. Releasing the press runs Drop, which reads the collider UICamera last hit. If that
 * object has a WGInterfaceDragSlot and the team interface accepts the character's class for that
 * slot index, the slot gets the character's textures, name and class icon. The change is then
 * reported to ancestors: a local slot update when offline, or a team-slot request carrying session
 * data when online. Start must have run first, and Drop always returns the card to its starting
 * local position.
 */
using UnityEngine;
using System.Collections;

public class WGInterfaceDragChar : MonoBehaviour {

    /// <summary>
    /// The character this card carries; UpdateCharacter copies it from the parent's
    /// WGInterfaceTeamChar.
    /// </summary>
    public WGCharacters character;

    private Vector2 originalPos;
    private BoxCollider my_collider;
    private WGInterfaceTeam team;
    private AudioClip successClip;
    private AudioClip errorClip;
    private WGGameManager manager;
    private AudioSource source;

    void Start ()
    {
    	my_collider = this.GetComponent<BoxCollider>();
        // Captured once here; every Drop resets the card to this position.
        originalPos = this.transform.localPosition;
        team = GameObject.Find("Interface").GetComponent<WGInterfaceTeam>();
        manager = GameObject.Find("GameManager").GetComponent<WGGameManager>();
        successClip = Resources.Load("Sounds/UI/ok") as AudioClip;
        errorClip = Resources.Load("Sounds/UI/error") as AudioClip;
        // The source is added at runtime so the success and error clips can play from this card.
        source = gameObject.AddComponent<AudioSource>();
    }

    void UpdateCharacter(){
        character = this.transform.parent.GetComponent<WGInterfaceTeamChar>().character;
    }

    void OnPress(bool isPressed) {
        
        // Disabling the collider lets UICamera.lastHit on release be the slot under the card
        // rather than the card itself.
        if (my_collider.enabled) my_collider.enabled = !my_collider.enabled; //Turn it off
        if (!isPressed) {
            Drop();
            // Re-enabled after Drop so the card can be pressed again.
            my_collider.enabled = true; // turn it back on
        }
    }

    void Drop() 
    {   
        Collider slotcol = UICamera.lastHit.collider;
        // This is null when nothing was hit or the hit object has no slot component.
        WGInterfaceDragSlot slot = slotcol != null ? slotcol.gameObject.GetComponent<WGInterfaceDragSlot>() : null;
        if (slot != null)
        {
            bool validation = team.CheckCharClass(character.cid, character.prof, slot.slotIndex);
            if (validation)
            {
                slot.empty = false;
                slot.avatar.SetActiveRecursively(true);
                slot.character = character;
                
                int mf = 0;
                // Female art follows the male art in the class list, 12 entries later. For
                // example, prof 3 gives "Classes/2" for a male and "Classes/14" for a female.
                if(character.gender == "f") mf = 12;
                
                string classpath = "Classes/"+(character.prof-1+mf).ToString();
                string weppath =  character.wepatlas + character.wepsprite;
                string armorpath =  character.armoratlas + character.armorsprite;  

                slot.model.mainTexture =  WGAtlasCreator.LoadTextureFromResource(classpath);
                slot.weapon.mainTexture =  WGAtlasCreator.LoadTextureFromResource(weppath);
                slot.armor.mainTexture =  WGAtlasCreator.LoadTextureFromResource(armorpath);
                slot.charname.text = character.charname;
                slot.prof.spriteName = "class"+character.prof;

                // Offline play only asks an ancestor to refresh the slot. Online play sends the
                // session, slot and character ids as strings, with the setup id fixed at "0", and
                // RequireReceiver needs an ancestor to handle SetTeamSlotBegin.
                if(!manager.online){
                    SendMessageUpwards("UpdateCharSlot", SendMessageOptions.DontRequireReceiver);
                }else{
                    Hashtable data = new Hashtable();
                    data.Add("ssid", manager.ssid);
                    data.Add("team_setup_id", 0.ToString());
                    data.Add("slot_id", slot.slotIndex.ToString());
                    data.Add("champ_id",character.cid.ToString());
                    SendMessageUpwards("SetTeamSlotBegin", data, SendMessageOptions.RequireReceiver);
                }
                //Analytics
                GA.API.Design.NewEvent("UseChampion: " + character.cid);
                               
                GA_Queue.ForceSubmit(); // Speed up communication with GA server (may cause FPS hiccups)

                
                source.PlayOneShot(successClip, manager.soundfx_volume);
            }
            else
            {
                // A rejected drop logs a warning and plays the error clip; the slot is left
                // unchanged.
                GA.API.Error.NewEvent(GA_Error.SeverityType.warning, "ERR_TEAM_SETUP_INVALID_CHARACTER");
                GA_Queue.ForceSubmit();

                source.PlayOneShot(errorClip, manager.soundfx_volume);
            }
        }
        else
        {
            // character dropped outside team slots - return it to original position
        }

        // return to original position
        this.transform.localPosition = originalPos;
    }
}
