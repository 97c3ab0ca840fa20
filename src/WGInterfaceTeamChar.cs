/*
 * Holds the inspector-assigned UI pieces of one team character card: avatar, textures and their
 * drag copies, stat labels, star and prof sprites, plus a character reference. Refreshing is
 * pushed down the hierarchy by broadcasting UpdateCharacter.
 */
using UnityEngine;

public class WGInterfaceTeamChar : MonoBehaviour {

    // include avatar, char name, labels for stats (agi, str, def, spd, rest, aur), overhaul, second for cost
    [SerializeField]
    public GameObject avatar;
    [SerializeField]
    public GameObject avatardrag;
    [SerializeField]
    public UITexture armor;
    [SerializeField]
    public UITexture weapon;
    [SerializeField]
    public UITexture model;
    [SerializeField]
    public UILabel charname;
    [SerializeField]
    public UILabel agi;
    [SerializeField]
    public UILabel str;
    [SerializeField]
    public UILabel spd;
    [SerializeField]
    public UILabel aur;
    [SerializeField]
    public UILabel wis;
    [SerializeField]
    public UILabel hp;

    [SerializeField]
    public UITexture modeldrag;
    [SerializeField]
    public UITexture weapondrag;
    [SerializeField]
    public UITexture armordrag;

    [SerializeField]
    public UISprite star;

    [SerializeField]
    public UISprite prof;

    public WGCharacters character;

    // Use this for initialization
    void Start()
    {

    }
    /// <summary>
    /// Calls UpdateCharacter on every component of this GameObject and its children that defines
    /// it; DontRequireReceiver stops Unity logging an error when none does.
    /// </summary>
    public void SendDownwardsUpdateChar()
    {
        BroadcastMessage("UpdateCharacter", SendMessageOptions.DontRequireReceiver);
    }
}
