using System.Collections;
using UnityEngine;
using SWS;

public class WGInterfaceBattleChar : MonoBehaviour {
    //The labels e.g. etc.
    [SerializeField]
    public UILabel charname;
	[SerializeField]
	public UISlider healthbar;
	[SerializeField]
	public UILabel health;
	[SerializeField]
	public UIImageButton action;
    [SerializeField]
    public UISprite model;
	[SerializeField]
	public UISprite effect;	
	[SerializeField]
	public UISprite weapons;
	[SerializeField]
	public UISprite armor;
    [SerializeField]
    public UISprite[] icons;
    [SerializeField]
	public UISprite prof;
    [SerializeField]
    public UISprite highlight;
	
	[SerializeField]
	public UISprite shadow;
	
    public int teamnum;
	public int index;
	public string armorid;
	public string weaponid;
	public string modelid;
	public string armorid_a;
	public string weaponid_a;
	public string modelid_a;

    private GameObject Effect0;
    private GameObject Effect1;
    GameObject EffectPrefab;
    Vector3 orig;
	
    void Start ()
	{
        for(int i=0;i<icons.Length;i++){
            icons[i].alpha = 0f;
        }
		if(GameObject.Find("Effect0") != null){
			Effect0 = GameObject.Find("Effect0").gameObject;
    	}else{
			Effect0 = new GameObject("Effect0");
		}
		if(GameObject.Find("Effect1") != null){
			Effect1 = GameObject.Find("Effect1").gameObject;
    	}else{
			Effect1 = new GameObject("Effect1");
		}
	}

	void Update ()
	{
	}
	
    //Main function for the interface turn attacks, the type of attack as all the animations are controlled by this
    public IEnumerator Attack(int type, WGInterfaceBattleChar target){
		//A new path manager for this gameobject
		GameObject temp = new GameObject("Path");
	    var path = temp.AddComponent<PathManager>();
        
        //Movement behaviour for this attack
        minimalMove move = null;
        minimalMove move2 = null;
        minimalMove move3 = null;
        orig = new Vector2(0f,0f);
        int offset = 0;
        
        //The attack always goes from the source character to the target
        path.waypoints = new Transform[2];
        path.waypoints[0] = Effect0.transform;
        path.waypoints[1] = Effect1.transform;

        //Set the positions for both player character and target, relative to this script
        path.waypoints[0].position = new Vector3(model.gameObject.transform.position.x, model.gameObject.transform.position.y, -0.5f);
        path.waypoints[1].position = new Vector3(target.model.gameObject.transform.position.x, target.model.gameObject.transform.position.y, -0.5f);


        //Basic Melee Attack
        if (type == 1) {
	        // Create a MoveObject component if this object doesn't have one yet
            orig = model.transform.position;

            if(model.gameObject.GetComponent<minimalMove>() != null){
                move = model.gameObject.GetComponent<minimalMove>();
            }else{
                move = model.gameObject.AddComponent<minimalMove>();
            }
            if(armor.gameObject.GetComponent<minimalMove>() != null){
                move2 = armor.gameObject.GetComponent<minimalMove>();
            }else{
                move2 = armor.gameObject.AddComponent<minimalMove>();
            }   
            if(weapons.gameObject.GetComponent<minimalMove>() != null){
                move3 = weapons.gameObject.GetComponent<minimalMove>();
            }else{
                move3 = weapons.gameObject.AddComponent<minimalMove>();
            } 
            offset = -1;
            if(teamnum == 2)
                offset = 1;
            move.speed = 20f;
            move2.speed = 20f;
            move3.speed = 20f;
		}
        //Basic Ranged Attack
        else if (type == 2) {
            EffectPrefab = (GameObject)Instantiate(Resources.Load<GameObject>("Effects/"+type));
            if(EffectPrefab.GetComponent<minimalMove>() != null){
                move = EffectPrefab.GetComponent<minimalMove>();
            }else{
                move = EffectPrefab.AddComponent<minimalMove>();
            }
            move.speed = 10f;
		}
        //Basic Ranged Spell
        else if (type == 3 || type == 4 || type == 5 || type == 6 || type == 7) {
            EffectPrefab = (GameObject)Instantiate(Resources.Load<GameObject>("Effects/"+type));
            if(EffectPrefab.GetComponent<minimalMove>() != null){
                move = EffectPrefab.GetComponent<minimalMove>();
            }else{
                move = EffectPrefab.AddComponent<minimalMove>();
            }
            move.orientToPath = true;
            move.speed = 10f;
		}
        //Basic Skill
        else if (type == 8 || type == 9) {
            EffectPrefab = (GameObject)Instantiate(Resources.Load<GameObject>("Effects/"+type));
            if(EffectPrefab.GetComponent<minimalMove>() != null){
                move = EffectPrefab.GetComponent<minimalMove>();
            }else{
                move = EffectPrefab.AddComponent<minimalMove>();
            }
            move.orientToPath = true;
            move.lockAxis = Holoville.HOTween.Axis.None;
            move.speed = 20f;
		}

        //We want a bit movement on the target
        path.waypoints[1].position = new Vector3(path.waypoints[1].localPosition.x + offset, path.waypoints[1].localPosition.y, -0.5f);

        //Start the movement, to the target and back using the HOTween path ball method
        move.pathContainer = path;
        move.enabled = true;
        move.StartMove();
		if(move2 != null){
            move2.pathContainer = path;
            move2.enabled = true;
            move2.StartMove();
        }
		if(move3 != null){
	        move3.pathContainer = path;
	        move3.enabled = true;
	        move3.StartMove();
		}

        //Wait until the attack specific movement is finished until returning to the attack script
        yield return StartCoroutine(move.tween.WaitForCompletion());

		//Hit effect
		if(type == 1){
			EffectPrefab = (GameObject)Instantiate(Resources.Load<GameObject>("Effects/"+type+"a"));
			EffectPrefab.transform.position = new Vector3(target.model.transform.position.x, target.model.transform.position.y, -0.5f);
			Destroy(EffectPrefab, 2.0f);
			yield return new WaitForSeconds(.5f);
		}

        // Remove the path object that we dynamically generated
        Destroy(temp);
        
        //Set back everything
        EndAttack(type, target);
    }

    //All attack beginnings and endings work this way with the type so the effect specified know what to do
    public void EndAttack(int type, WGInterfaceBattleChar target){
        //Basic Melee Attack
        if (type == 1) {
            model.transform.position = orig;
            armor.transform.position = orig;
            weapons.transform.position = orig;
        }
        //Basic Ranged Attack
        if (type == 2) {
		DestroyImmediate(EffectPrefab);
		EffectPrefab = (GameObject)Instantiate(Resources.Load<GameObject>("Effects/"+type+"a"));
		EffectPrefab.transform.position = new Vector3(target.model.transform.position.x, target.model.transform.position.y-2f, -0.5f);
		Destroy(EffectPrefab, 2.0f);
	  }
    //Basic Ranged Spell
    if (type == 3 || type == 4 || type == 5 || type == 6 || type == 7) {
                Destroy(EffectPrefab, 0.5f);
		GameObject EffectPrefab2;
		EffectPrefab2 = (GameObject)Instantiate(Resources.Load<GameObject>("Effects/"+type+"a"));
                     EffectPrefab2.transform.position = new Vector3(target.model.transform.position.x, target.model.transform.position.y, -0.5f);
		     Destroy(EffectPrefab2, 2.0f);
    }
        //Basic Skill
        if (type == 8 || type == 9) {
                Destroy(EffectPrefab, 0.1f);
				GameObject EffectPrefab2;
		EffectPrefab2 = (GameObject)Instantiate(Resources.Load<GameObject>("Effects/"+type+"a"));
                     EffectPrefab2.transform.position = new Vector3(target.model.transform.position.x, target.model.transform.position.y, -0.5f);
		     Destroy(EffectPrefab2, 2.0f);
	  }
    }

    //Same for the aid/buff/effect/support moves, but they stay on the affected target
    public void Aid(int type, WGInterfaceBattleChar target){
        //Angel
		if (type == 1 || type == 6) {
                EffectPrefab = (GameObject)Instantiate(Resources.Load<GameObject>("Effects/10"+type));
                EffectPrefab.transform.position = new Vector3(target.model.transform.position.x, target.model.transform.position.y-.2f, -0.5f);
                Destroy(EffectPrefab, 3.0f);
		}
        //Angel 2
		if (type == 2) {
                EffectPrefab = (GameObject)Instantiate(Resources.Load<GameObject>("Effects/10"+type));
                EffectPrefab.transform.position = new Vector3(target.model.transform.position.x, target.model.transform.position.y-1.2f, -0.5f);
                Destroy(EffectPrefab, 3.0f);
		}
        //Angel 3
		if (type == 3) {
                EffectPrefab = (GameObject)Instantiate(Resources.Load<GameObject>("Effects/10"+type));
                EffectPrefab.transform.position = new Vector3(target.model.transform.position.x, target.model.transform.position.y, -0.5f);
                Destroy(EffectPrefab, 3.0f);
		}
        //Heal
		if (type == 4 || type == 5) {
                EffectPrefab = (GameObject)Instantiate(Resources.Load<GameObject>("Effects/10"+type));
                EffectPrefab.transform.position = new Vector3(target.model.transform.position.x, target.model.transform.position.y-1f, -0.5f);
                Destroy(EffectPrefab, 3.0f);
		}
    }

}
