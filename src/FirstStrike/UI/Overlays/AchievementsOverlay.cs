/*
 * Overlay that lists achievement entries found under a child named "Goals". At start it collects
 * every child whose name starts with "SP_" from four folders, in a fixed order. Show types out the
 * localized completion percentage and tints each entry by whether unlockManager reports the goal
 * with the same list index as finished. While the overlay is shown, drags scroll the list
 * vertically and Update eases it back inside its bounds. The OK button hides the overlay, and it
 * is subscribed only while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FirstStrike.UI.Overlays
{
    public class AchievementsOverlay : Overlay
    {
        private UnlockManager unlockManager;
        public Transform achieveGoals;
        public DragRecognizer drager;
        public GameObject buttonOk;
        public tk2dTextMesh achieveTotal;
        private List<GameObject> elements;
        /// <summary>
        /// The x component is the upper limit and the y component the lower limit for the local y
        /// of Goals; Update pulls the list back whenever it passes either one.
        /// </summary>
        private Vector2 achieveMinMax = new Vector2(4.8f, -0.1f);

        public override void OnStart()
        {
            unlockManager = UnlockManager.Instance;
            achieveGoals = transform.FindChild("Goals");
            FillElements();
            // Show enables this recognizer and Hide disables it, and Update only springs the list
            // back while it is enabled.
            drager = GetComponentInParent<DragRecognizer>();
        }

        public override void OnBaseDestroy()
        {
            unlockManager = null;
            achieveGoals = null;
            drager = null;
        }

        void OnEnable()
        {
            buttonOk.GetComponent<tk2dUIItem>().OnClick += Hide;
        }

        void OnDisable()
        {
            buttonOk.GetComponent<tk2dUIItem>().OnClick -= Hide;
        }

        void Update()
        {
            if (drager.enabled)
            {
                if (achieveGoals.localPosition.y > achieveMinMax.x)
                {
                    // Lerp with factor 10*deltaTime covers a fixed share of the remaining gap each
                    // frame: at 60 fps that is about 1/6, so y 6.0 moves to 5.8.
                    achieveGoals.localPosition = Vector3.Lerp(achieveGoals.localPosition, new Vector3(achieveGoals.localPosition.x, achieveMinMax.x, achieveGoals.localPosition.z), 10 * Time.deltaTime);

                    // Lerp only approaches the limit, so once within 0.05 the position is snapped
                    // exactly onto it.
                    if (achieveGoals.localPosition.y - achieveMinMax.x < 0.05f)
                    {
                        achieveGoals.localPosition = new Vector3(achieveGoals.localPosition.x, achieveMinMax.x, achieveGoals.localPosition.z);
                    }
                }
                else if (achieveGoals.localPosition.y < achieveMinMax.y)
                {
                    achieveGoals.localPosition = Vector3.Lerp(achieveGoals.localPosition, new Vector3(achieveGoals.localPosition.x, achieveMinMax.y, achieveGoals.localPosition.z), 10 * Time.deltaTime);

                    if (achieveGoals.localPosition.y - achieveMinMax.y > -0.05f)
                    {
                        achieveGoals.localPosition = new Vector3(achieveGoals.localPosition.x, achieveMinMax.y, achieveGoals.localPosition.z);
                    }
                }
            }
        }

        public void OnDrag(DragGesture drag)
        {
            // No clamping happens here: a DeltaMove.y of 250 moves the list one local unit, and
            // Update pulls back any overshoot.
            achieveGoals.localPosition = new Vector3(achieveGoals.localPosition.x, achieveGoals.localPosition.y + drag.DeltaMove.y / 250.0f, achieveGoals.localPosition.z);
        }

        void FillElements()
        {
            elements = new List<GameObject>();
            // The folder order and the child order inside each folder fix every entry's list
            // index, which UpdateAchievementMenu passes to CheckGoalFinish as the goal number, so
            // reordering changes which goal an entry shows.
            string[] achievementFolders = { "SP_Goals_Parent", "SP_Opt_Parent", "SP_Ply_Parent", "SP_HC_Parent" };

            Transform goalsFolder;
            GameObject goalsElement;
            foreach (string folderName in achievementFolders)
            {
                goalsFolder = achieveGoals.FindChild(folderName);
                for (int i = 0; i < goalsFolder.childCount; i++)
                {
                    goalsElement = goalsFolder.GetChild(i).gameObject;
                    // Children whose names do not start with "SP_" are skipped and take no index.
                    if (goalsElement.name.StartsWith("SP_"))
                    {
                        elements.Add(goalsElement);
                    }
                }
            }
        }

        public override void Show()
        {
            base.Show();

            // The localized string gets totalpercentage as its {0}, and "---" is used when the key
            // is missing.
            StartCoroutine(menuSwitcher.DecodeText(string.Format(Localization.LocalizationManager.getLocalizedString("02_TM_Complete", "---"), unlockManager.totalpercentage), achieveTotal, 0.03f));

            UpdateAchievementMenu();

            drager.enabled = true;
        }

        public override void Hide()
        {
            drager.enabled = false;
            base.Hide();
        }

        private void UpdateAchievementMenu()
        {
            for (int i = 0; i < elements.Count; i++)
            {
                // Unfinished goals are drawn white at 40% alpha and finished ones fully opaque.
                Color c = new Color(1, 1, 1, 0.4f);
                if (unlockManager.CheckGoalFinish(i))
                    c = new Color(1, 1, 1, 1);

                //SP_(achieve.getSPName()) -> icon
                elements[i].GetComponent<tk2dBaseSprite>().color = c;
                //SP_(achieve.getSPName())/text -> text color
                elements[i].GetComponentInChildren<tk2dTextMesh>().color = c;

                //SP_(achieve.getSPName())/starsymbol -> white star
                if (i < 8)
                {
                    // Only the first eight entries, indices 0 to 7, have their star tinted with
                    // the entry.
                    Transform star = elements[i].transform.Find("starsymbol");
                    star.GetComponent<tk2dSprite>().color = c;
                }

                //SP_(achieve.getSPName())/starsymbol -> hardcore star
                if (i >= 40)
                {
                    Transform star = elements[i].transform.Find("starsymbol");
                    star.GetComponent<tk2dSprite>().color = c;

                    // Entries from index 40 on also swap the star between the coloured and the
                    // grey hardcore sprite, depending on completion.
                    if (unlockManager.CheckGoalFinish(i))
                        star.GetComponent<tk2dSprite>().spriteId = star.GetComponent<tk2dSprite>().GetSpriteIdByName("1d_hardcore-btn");
                    else
                        star.GetComponent<tk2dSprite>().spriteId = star.GetComponent<tk2dSprite>().GetSpriteIdByName("1d_hardcore-btn-grey");
                }
            }
        }
    }
}
