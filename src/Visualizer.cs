/*
 * Draws a row of rocket slots and a country label. UpdateRocketCount fills the slots in order:
 * first the slots for rockets of the first kind, then the second, then the third. Any remaining
 * slots up to the capacity show an empty holder, and slots beyond the capacity are hidden. The
 * last rocket of the kind being built or removed gets a build or debuild sprite, and each kind has
 * an alternate sprite chosen by its flag. ChangeText swaps the label between a given text and
 * realname.
 */
using UnityEngine;

public class Visualizer : MonoBehaviour {

    public tk2dSprite[] rockets;
    public TextMesh countryname;
    public string realname;

	// Use this for initialization
	void Start () {

    }
	
	/// <summary>
	/// The counts are by-value and are used as countdowns while the slots are assigned. For
	/// example, with 5 slots, maxammount 4, rocket1 1, rocket2 2 and rocket3 0, slot 0 shows the
	/// first kind, slots 1 and 2 the second, slot 3 a holder, and slot 4 is hidden. Rockets beyond
	/// the number of slots are not shown.
	/// </summary>
	public void UpdateRocketCount(int rocket1, int rocket2, int rocket3, int maxammount, bool up1, bool up2, bool up3,bool building,bool debuilding,int type)
    {
        for (int i = 0; i < rockets.Length; ++i)
        {
            if (i < maxammount)
            {
                
                
                    if (rocket1 > 0)
                    {
                        rockets[i].GetComponent<Renderer>().enabled = true;
                        // The count is below 2 only for the last rocket of its kind, because it is
                        // decremented after each slot. With rocket1 2, building and type 0, slot 0
                        // shows the normal sprite and slot 1 the build sprite. When both building
                        // and debuilding are set, building wins.
                        if (building && type == 0 && rocket1 < 2)
                        {
                            if (up1)
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-build-m2"));
                            else
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-build-small"));
                        }
                        else if (debuilding && type == 0 && rocket1 < 2)
                        {
                            if (up1)
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-debuild-m2"));
                            else
                                 rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-debuild-small"));
                        }
                        else
                        {
                            if (up1)
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-normal-m2"));
                            else
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-normal-small"));
                        }
                        rocket1--;
                    }
                    else if (rocket2 > 0)
                    {
                        rockets[i].GetComponent<Renderer>().enabled = true;
                        // The same last-rocket rule applies to the second kind, selected by type
                        // 1.
                        if (building && type == 1 && rocket2 < 2)
                        {
                            if (up2)
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-build-m5"));
                            else
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-build-m1"));
                        }
                        else if (debuilding && type == 1 && rocket2 < 2)
                        {
                            if (up2)
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-debuild-m5"));
                            else
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-debuild-m1"));
                        }
                        else
                        {
                            if (up2)
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-normal-m5"));
                            else
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-normal-m1"));
                        }
                        rocket2--;
                    }
                    else if (rocket3 > 0)
                    {
                        rockets[i].GetComponent<Renderer>().enabled = true;
                        // The same last-rocket rule applies to the third kind, selected by type 2.
                        if (building && type == 2 && rocket3 < 2)
                        {
                            if (up3)
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-build-m3"));
                            else
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-build-m4"));
                        }
                        else if (debuilding && type == 2 && rocket3 < 2)
                        {
                            if (up3)
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-debuild-m3"));
                            else
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-debuild-m4"));
                        }
                        else
                        {
                            if (up3)
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-normal-m3"));
                            else
                                rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-normal-m4"));
                        }
                        rocket3--;
                    }
                    else
                    {
                        // Slots within capacity but past all three counts show the holder sprite.
                        rockets[i].GetComponent<Renderer>().enabled = true;
                        rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-holder"));
                    }
                
            }
            else
            {
                // Slots at or beyond maxammount are hidden rather than removed, so a later call
                // with a larger capacity can show them again.
                rockets[i].GetComponent<Renderer>().enabled = false;
            }
        }

    }

    public void ChangeText(string texting)
    {
        // The literal text "reset" restores realname, so that exact string can never be displayed
        // as a label.
        if (texting == "reset")
        {
            countryname.text = realname;
        }
        else
        {
            countryname.text = texting;
        }
    }
}
