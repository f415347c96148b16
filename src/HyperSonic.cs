/*
 * Replaces the base rocket's explosion with an area attack. It samples which nation lies under the
 * impact point and under three rings of points around it, then calls ReceiveDamage on each nation
 * it finds, fewer times the farther out the point is. Only the impact point is registered with the
 * city manager and painted. After sampling, it runs the base explosion, shakes the main camera and
 * reports to RocketMap, and both LaunchTo overloads raise the arc after the base launch.
 */
using UnityEngine;
using Models;
using AI;

public class HyperSonic : NRocket, ISuperWeapon
{
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	protected override void Explode(Vector3 position, bool reachedTargetPosition)
    {
		Transform theearth=GameObject.FindGameObjectWithTag("fng").transform;
		LookUpTextureColor paintingmanager=GameObject.FindGameObjectWithTag("cdg").GetComponent<LookUpTextureColor>();
		citymanager citisarz=GameObject.FindGameObjectWithTag("ctm").GetComponent<citymanager>();
		WriteTextureColor paintingwriter=(WriteTextureColor)paintingmanager.GetComponent(typeof(WriteTextureColor));
		
		// Each probe object is set at the impact point, turned to face the earth's center and
		// moved one unit back along that line, away from the center. Only its position is used,
		// and it is destroyed once sampled.
		GameObject workboi=new GameObject();
		workboi.transform.position=position;
		workboi.transform.rotation=transform.rotation;
		workboi.transform.LookAt(theearth);
		workboi.transform.Translate(new Vector3(0,0,-1));
		
		NationModel hitNation=null;
		NationModel middleNation=null;
		
		//Main detection
		hitNation=paintingmanager.MakeRocketColorCast(workboi.transform.position);
		// middleNation keeps the nation hit at the center, so ring points that find no nation
		// still damage it; if the center missed, such points do nothing.
		if (hitNation!=null){middleNation=hitNation;}

	    citisarz.RegisterRocketHit(workboi.transform.position);
		paintingwriter.WriteAnArea(workboi.transform.position);

		//Main damage
		if (hitNation!=null)
			for (int opp=0;opp<7;opp++){hitNation.ReceiveDamage();}
		
		Destroy(workboi);
				
		//Circle detection
		int numberofhits=3;
		// First ring: three points at half the explosion radius r, sideways to the probe, at 0°,
		// 120° and 240°; i=1 gives offsets (0.43r, -0.25r).
		for (int i=0;i<numberofhits;i++){
			GameObject workboi2=new GameObject();
			workboi2.transform.position=position;
			workboi2.transform.rotation=transform.rotation;
			workboi2.transform.LookAt(theearth);
			workboi2.transform.Translate(new
			Vector3(explosionradius/2*Mathf.Sin(Mathf.PI*2/numberofhits*i),explosionradius/2*Mathf.Cos(Mathf.PI*2/numberofhits*i),-1));
			
			//New Detection
			hitNation=null;
			hitNation=paintingmanager.MakeRocketColorCast(workboi2.transform.position);
			
			//New Damage
			if (hitNation!=null){
				// Damage falls off outward: 7 calls at the center, then 4, 2 and 1 per hit on the
				// three rings, or 2, 1 and 1 to the center nation on a miss. One nation under
				// every point takes 7+12+12+10=41 calls.
				for (int opp=0;opp<4;opp++){hitNation.ReceiveDamage();}
			}else if (middleNation!=null)
				{for (int opp=0;opp<2;opp++){middleNation.ReceiveDamage();}}
				
			
			Destroy(workboi2);
		}

		// Second ring: six points at the full radius, shifted half a step to 30°, 90° and so on up
		// to 330°.
		numberofhits=6;
		for (int i=0;i<numberofhits;i++){
			GameObject workboi3=new GameObject();
			workboi3.transform.position=position;
			workboi3.transform.rotation=transform.rotation;
			workboi3.transform.LookAt(theearth);
			workboi3.transform.Translate(new
			Vector3(explosionradius*Mathf.Sin(Mathf.PI*2/numberofhits*(i+0.5f)),explosionradius*Mathf.Cos(Mathf.PI*2/numberofhits*(i+0.5f)),-1));
			
			//New Detection
			hitNation=null;
			hitNation=paintingmanager.MakeRocketColorCast(workboi3.transform.position);
			
			//New Damage
			if (hitNation!=null){
				for (int opp=0;opp<2;opp++){hitNation.ReceiveDamage();}
			}else if (middleNation!=null)
				{middleNation.ReceiveDamage();}
			
			
			Destroy(workboi3);
		}
			
		// Third ring: ten points at 18°, 54° and so on, with the sideways x offset scaled by 1.5,
		// so they lie on an ellipse 1.5r wide and r high.
		numberofhits=10;
		for (int i=0;i<numberofhits;i++){
			GameObject workboi4=new GameObject();
			workboi4.transform.position=position;
			workboi4.transform.rotation=transform.rotation;
			workboi4.transform.LookAt(theearth);
			workboi4.transform.Translate(new
			Vector3(explosionradius*1.5f*Mathf.Sin(Mathf.PI*2/numberofhits*(i+0.5f)),explosionradius*Mathf.Cos(Mathf.PI*2/numberofhits*(i+0.5f)),-1));
			
			//New Detection
			hitNation=null;
			hitNation=paintingmanager.MakeRocketColorCast(workboi4.transform.position);
			
			//New Damage
			if (hitNation!=null){
				hitNation.ReceiveDamage();
			}else if (middleNation!=null)
				{middleNation.ReceiveDamage();}
			
			
			Destroy(workboi4);
		}
		base.Explode(position, reachedTargetPosition); //It Explodes

		//Camera Shake
		Camera.main.gameObject.GetComponent<TBOrbitMod>().Shake();
		
		RocketMap.Instance.ReportRocketExplosion(this, reachedTargetPosition);
	}

	public override void LaunchTo(Vector3 launchtarget, NationModel firingNation, NationModel targetNation){
		base.LaunchTo(launchtarget, firingNation, targetNation);
		// Added after the base call so the higher arc applies to this launch; the overload without
		// nations does the same but never draws target lines.
		trajectoryHeight=trajectoryHeight+20;
		if (Shell.Instance.Game.GetPlayerAlliance().GetTechTree().Drawtargetlines){
	    		DrawTheLine();
		}
	}
	public override void LaunchTo(Vector3 launchtarget)
	{
		base.LaunchTo(launchtarget);
		trajectoryHeight=trajectoryHeight+20;
		}   				
		
}
