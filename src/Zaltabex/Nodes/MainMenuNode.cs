/*
 * Builds the main menu UI from a shared prefab, with one icon button per discipline, and wires the
 * language and tutorial buttons to callbacks passed to Initialize. Initialize only stores its
 * arguments. The menu is created in OnFinalGUIStart and destroyed in OnFinalGUIFinish. The useSHD
 * flag picks which atlas the shared reference atlas points to, and in the editor the space key
 * toggles it at runtime.
 */
using System;
using UnityEngine;
using UnityExtensions.NodeSystem;
using Zaltabex.Core;
using Zaltabex.Keepers;
using Zaltabex.UI;

namespace Zaltabex.Nodes
{
    /// <summary>
    /// contains main menu prefab, parent object for all disciplines and navigation panel
    /// </summary>
    public class MainMenuNode : NodeBase
    {
        private GameObject mainMenuGO;
        private GameObject disciplinesParent;
        private MainMenu mainMenu;
        private bool useSHD;

        private Action<DisciplineButton> onMainMenuButtonPressed;
        private Action onLocalizationButtonPressed;
        private Action onTutorialButtonPressed;

        private DisciplineButton[] mainMenuButtons;
        private string localizationID;

        public MainMenuNode() {}

        internal void Initialize(Action<DisciplineButton> onMainMenuButtonPressed, Action onLocalizationButtonPressed, Action onTutorialButtonPressed, DisciplineButton[] mainMenuButtons, string localizationID, bool useSHD)
        {
            this.onMainMenuButtonPressed = onMainMenuButtonPressed;
            this.onLocalizationButtonPressed = onLocalizationButtonPressed;
            this.onTutorialButtonPressed = onTutorialButtonPressed;
            this.mainMenuButtons = mainMenuButtons;

            this.localizationID = localizationID;
            this.useSHD = useSHD;
        }

        protected override void OnDebugGUI()
        {
        }
        
        protected override void OnFinalGUIStart()
        {
            // The atlas is switched before the menu is instantiated, so its sprites use the chosen
            // atlas from the start.
            SwitchAtlas(useSHD);
            mainMenuGO = UnityEngine.Object.Instantiate(Engine.SharedResources.mainMenu);
            mainMenu = mainMenuGO.GetComponent<MainMenu>();
            disciplinesParent = mainMenu.disciplinesParent;

            // The lambda reads the field at click time, while the tutorial callback below is
            // passed directly as the delegate stored by Initialize.
            mainMenu.localizationButton.button.AddClickCallBack(() => onLocalizationButtonPressed());
            mainMenu.tutorialButton.AddClickCallBack(onTutorialButtonPressed);

            int stepX = 200;
            for (int i = 0; i < mainMenuButtons.Length; i++)
            {
                // Declared inside the loop body, so each click lambda captures its own button data
                // rather than the shared loop index.
                DisciplineButton currentData = mainMenuButtons[i];

                GameObject button = NGUITools.AddChild(disciplinesParent, Engine.SharedResources.mainMenuButton);
                button.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);

                // placing into grid works not well, so we will do it by ourselves
                button.transform.localPosition = new Vector3(stepX * (i - mainMenuButtons.Length * 0.5f + 0.5f), 0.0f, 0.0f);
                ButtonListener listener = button.GetComponent<ButtonListener>();
                listener.AddClickCallBack(() => onMainMenuButtonPressed(currentData));
                
                UISprite sprite = NGUITools.AddChild<UISprite>(button);
                sprite.atlas = currentData.atlas;
                sprite.spriteName = currentData.spriteName;
                sprite.depth = 6;
                // The 200-wide icon sits inside a button scaled to 0.9, so it appears 180 wide
                // against the 200 step, leaving a gap of 20 between neighbours.
                sprite.width = 200;
                sprite.height = 200;
            }

            mainMenu.UpdateLocalization(localizationID);
        }

        protected override void OnFinalGUIFinish()
        {
            UnityEngine.Object.Destroy(mainMenuGO);
        }

        protected override void Update()
        {
            // manual change of resolution, switched only in editor, not on mobile
            if (!Application.isEditor)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                useSHD = !useSHD;
                SwitchAtlas(useSHD);
            }
        }

        private void SwitchAtlas(bool shd)
        {
            // switch atlas for all buttons
            Engine.SharedResources.mainMenuReferenceAtlas.replacement = shd ? Engine.SharedResources.mainMenuSHDAtlas : Engine.SharedResources.mainMenuHDAtlas;
        }

        /// <summary>
        /// Needs OnFinalGUIStart to have run, since mainMenu is only assigned there; the stored ID
        /// is also what a later OnFinalGUIStart will apply.
        /// </summary>
        internal void LocalizationChanged(string newLocalizationID)
        {
            localizationID = newLocalizationID;
            mainMenu.UpdateLocalization(localizationID);
        }
    }
}
