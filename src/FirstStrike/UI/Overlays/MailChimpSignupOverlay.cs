/*
 * Collects first name, last name and e-mail through tk2d buttons and the touch-screen keyboard,
 * then hands them to the MailChimp component found on the "Game" object and shows its reply. The
 * overlay switches between two groups: signupGroup holds the form, and responseGroup holds a
 * message and a close button. Button events are wired in OnEnable and OnDisable. OpenKeyboard
 * opens a keyboard for the pressed field, and Update polls that keyboard each frame to copy its
 * text into the matching string and label. Show and Hide both call ResetUI, so every opening
 * starts from an empty form.
 */
using UnityEngine;
using System;

using Evdarel.Integrations;
using Evdarel.Utils;

namespace FirstStrike.UI.Overlays
{
    public class MailChimpSignupOverlay : Overlay
    {
        #region PUBLIC MEMBERS
        public tk2dUIItem buttonOk, buttonCancel;
        public tk2dUIItem buttonFirstName, buttonLastName, buttonEMail;
        public tk2dUIItem buttonCloseInResponse;

        public GameObject signupGroup, responseGroup;

        public tk2dTextMesh signupFirstName;
        public tk2dTextMesh signupLastName;
        public tk2dTextMesh signupEMail;
        public tk2dTextMesh responseMessage;

        /// <summary>
        /// Current text of each field; Subscribe sends these, and Update rewrites them from the
        /// keyboard while it is active.
        /// </summary>
        public string signupFirstNameString = string.Empty;
        public string signupLastNameString = string.Empty;
        public string signupEMailString = string.Empty;

        public event Action OnHide;
        #endregion
        #region PRIVATE MEMBERS
        /// <summary>
        /// Which field the open keyboard edits; Idle means none, and Update then changes no field.
        /// </summary>
        private enum InputCategory { Idle, EMail, FName, LName };
        private InputCategory inputCat;

        private TouchScreenKeyboard keyboard;

        private MailChimp mailChimp;
        #endregion

        #region INHERITED METHODS

        public override void OnStart() {
            // Called from Overlay.Start; needs an active object named "Game" carrying a MailChimp
            // component, which Subscribe and OnFinishedMailChimpSubscribe use.
            mailChimp = GameObject.Find("Game").GetComponent<MailChimp>();
        }

        public override void OnBaseDestroy()
        {
            mailChimp = null;
        }

        #endregion

        #region UNITY METHODS

        void OnEnable() {
            // Each += here has a matching -= in OnDisable, so enabling the overlay again does not
            // add handlers twice.
            buttonOk.OnClick += Subscribe;
            buttonCancel.OnClick += Hide;

            buttonFirstName.OnClickUIItem += OpenKeyboard;
            buttonLastName.OnClickUIItem  += OpenKeyboard;
            buttonEMail.OnClickUIItem     += OpenKeyboard;
        }

        void OnDisable() {
            buttonOk.OnClick -= Subscribe;
            buttonCancel.OnClick -= Hide;

            buttonFirstName.OnClickUIItem -= OpenKeyboard;
            buttonLastName.OnClickUIItem  -= OpenKeyboard;
            buttonEMail.OnClickUIItem     -= OpenKeyboard;
        }

        void Update() {
            //for iOS keyboard. on either android or pc, normal input still work while tash keyboard active
            if (keyboard != null) {
                // Once the keyboard reports done, the label is redrawn from the string captured
                // during the last active frame. The keyboard is then dropped, so polling stops
                // until OpenKeyboard runs again.
                if (keyboard.done) {
                    switch (inputCat) {
                        case InputCategory.EMail:
                            signupEMail.text = signupEMailString;
                            signupEMail.Commit();
                            break;

                        case InputCategory.FName:
                            signupFirstName.text = signupFirstNameString;
                            signupFirstName.Commit();
                            break;

                        case InputCategory.LName:
                            signupLastName.text = signupLastNameString;
                            signupLastName.Commit();
                            break;

                        default:
                            break;
                    }

                    inputCat = InputCategory.Idle;
                    keyboard = null;
                }
                else if (keyboard.active) {
                    switch (inputCat) {
                        case InputCategory.EMail:
                            // Input is forced to upper case when the Russian font is in use and to
                            // lower case otherwise, so typing "Ann" shows "ANN" or "ann".
                            signupEMailString = Localization.LocalizationManager.UseRussianFont ? keyboard.text.ToUpper() : keyboard.text.ToLower();
                            signupEMail.text = signupEMailString;
                            signupEMail.Commit();
                            break;

                        case InputCategory.FName:
                            signupFirstNameString = Localization.LocalizationManager.UseRussianFont ? keyboard.text.ToUpper() : keyboard.text.ToLower();
                            signupFirstName.text = signupFirstNameString;
                            signupFirstName.Commit();
                            break;

                        case InputCategory.LName:
                            signupLastNameString = Localization.LocalizationManager.UseRussianFont ? keyboard.text.ToUpper() : keyboard.text.ToLower();
                            signupLastName.text = signupLastNameString;
                            signupLastName.Commit();
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        #endregion

        #region PUBLIC METHODS

        public override void Show() {
            // The form is cleared before the base class moves the overlay on screen. With no
            // connection, the error panel replaces the form at once, and its close button hides
            // the overlay.
            ResetUI();
            base.Show();

            if (!Connection.InternetAvailable) {
                ShowError(Localization.LocalizationManager.getLocalizedString("MC_No_Inet", "---"));
            }
        }

        public override void Hide() {
            // OnHide is raised only after the overlay has moved away and the form is cleared.
            base.Hide();
            ResetUI();

            if (OnHide != null) {
                OnHide();
            }
        }

        #endregion

        #region PRIVATE METHODS

        private void ResetUI() {
            // Restores the form: empty fields, usable OK and Cancel, a white e-mail background, an
            // empty and hidden response panel, and no field awaiting input.
            signupGroup.SetActive(true);

            signupEMailString = string.Empty;
            signupEMail.text = signupEMailString;
            signupEMail.Commit();

            signupFirstNameString = string.Empty;
            signupFirstName.text = signupFirstNameString;
            signupFirstName.Commit();

            signupLastNameString = string.Empty;
            signupLastName.text = signupLastNameString;
            signupLastName.Commit();

            EnableButton(buttonOk);
            EnableButton(buttonCancel);

            // Resets the email button background that an invalid email tinted red.
            buttonEMail.gameObject.GetComponentInChildren<tk2dSlicedSprite>().color = new Color(1f, 1f, 1f);

            // The response group is switched on while its text is cleared and its close button
            // disabled, then switched off again.
            responseGroup.SetActive(true);

            responseMessage.text = string.Empty;
            responseMessage.Commit();

            DisableButton(buttonCloseInResponse);

            responseGroup.SetActive(false);

            inputCat = InputCategory.Idle;
        }

        private void ShowError(string message) {
            // HideFromError removes this handler again, so each shown error adds one close handler
            // that lasts until the close button is pressed.
            buttonCloseInResponse.OnClick += HideFromError;
            EnableButton(buttonCloseInResponse);

            ShowMessage(message);
        }

        private void HideFromError() {
            buttonCloseInResponse.OnClick -= HideFromError;
            Hide();
        }

        private void ShowMessage(string message) {
            // Hides the form and shows the message panel; the close button keeps whatever enabled
            // state it already has, so the waiting message shown by Subscribe has no working close
            // button.
            signupGroup.SetActive(false);

            responseMessage.text = message;
            responseMessage.Commit();

            responseGroup.SetActive(true);
        }

        private void DisableButton(tk2dUIItem button) {
            button.enabled = false;
        }

        private void EnableButton(tk2dUIItem button) {
            button.enabled = true;
        }

        private void AwaitKeyboardInput(string uiItemName) {
            // Dispatches on the pressed item's GameObject name; any other name opens no keyboard
            // and leaves inputCat unchanged. Each keyboard starts with the field's current text
            // and a localized hint, and the e-mail field asks for an e-mail layout.
            switch (uiItemName) {
                case "Do_FirstNamePress_":
                    inputCat = InputCategory.FName;
                    keyboard = TouchScreenKeyboard.Open(signupFirstNameString, TouchScreenKeyboardType.Default, false, false, false, true, Localization.LocalizationManager.getLocalizedString("MC_Form_Hint_FirstName", "---"));
                    break;

                case "Do_LastNamePress_":
                    inputCat = InputCategory.LName;
                    keyboard = TouchScreenKeyboard.Open(signupLastNameString, TouchScreenKeyboardType.Default, false, false, false, true, Localization.LocalizationManager.getLocalizedString("MC_Form_Hint_LastName", "---"));
                    break;

                case "Do_EMailPress_":
                    inputCat = InputCategory.EMail;
                    keyboard = TouchScreenKeyboard.Open(signupEMailString, TouchScreenKeyboardType.EmailAddress, false, false, false, true, Localization.LocalizationManager.getLocalizedString("MC_Form_Hint_Mail", "---"));
                    break;
            }
        }

        #endregion

        #region EVENTS

        private void Subscribe() {
            // With a valid address, OK and Cancel are disabled and a waiting message is shown
            // until the callback runs; the address is sent in lower case.
            if (Validation.IsValidEmail(signupEMailString)) {
                DisableButton(buttonOk);
                DisableButton(buttonCancel);

                ShowMessage(Localization.LocalizationManager.getLocalizedString("MC_Server_Request", "---"));
                mailChimp.Subscribe(signupFirstNameString, signupLastNameString, signupEMailString.ToLower(), OnFinishedMailChimpSubscribe);
            }
            else {
                // An invalid address only tints the e-mail button red; ResetUI or tapping that
                // button makes it white again.
                tk2dSlicedSprite bg = buttonEMail.gameObject.GetComponentInChildren<tk2dSlicedSprite>();
                bg.color = new Color(1f, 0f, 0f);
            }
        }

        private void OnFinishedMailChimpSubscribe() {
            // Reads the reply from the MailChimp component rather than from a callback argument.
            // OK and any code not listed close the overlay; AlreadySubscribed and ServerError show
            // the reply text with a close button.
            MailChimpResponse response = mailChimp.MCResponse;
            switch (response.Code) {
                case MailChimpResponse.ResponseCode.OK:
                    Hide();
                    break;

                case MailChimpResponse.ResponseCode.AlreadySubscribed:
                case MailChimpResponse.ResponseCode.ServerError:
                    Debug.Log("An Error Occured: " + response.Message);
                    ShowError(response.Message);
                    break;

                default:
                    Hide();
                    return;
            }
        }

        private void OpenKeyboard(tk2dUIItem uiItem) {
            // Clears the red invalid-address tint before the user edits the e-mail again.
            if (uiItem == buttonEMail) {
                buttonEMail.gameObject.GetComponentInChildren<tk2dSlicedSprite>().color = new Color(1f, 1f, 1f);
            }

            AwaitKeyboardInput(uiItem.name);
        }
        #endregion
    }
}
