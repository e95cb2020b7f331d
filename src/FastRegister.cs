/*
 * Handles quick registration. Update enables the register button only while all four inputs are
 * non-empty. SubmitRegister checks username, nickname, password and confirmation in that order and
 * stops at the first error, clearing password fields where needed. When all checks pass, it shows
 * a waiting dialog and calls CommModule.RegisterQuickly. UIHandleMessage, registered in Start,
 * shows the success panel and stores the credentials, or shows the server's failure text; Escape
 * returns to Start.
 */
using Eldeto.Common;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class FastRegister : MonoBehaviour
{
	public UIInput mAccountInput;
    public UIInput mNicknameInput;
	public UIInput mPasswordInput;
	public UIInput mRePasswordInput;
	public UILabel mPasswordLabel;
	public UIButton mRegisterButton;

    void Start()
    {
        // The handler returns true after loading Start.
        KeyEvent.Regist(new KeyEvent.ObjectKeyEvent(gameObject, KeyCode.Escape, delegate
        {
            SceneManager.LoadAppScenes("Start");
            return true;
        }));

		CommModule.Singleton.RegUiMsgHandler(UIHandleMessage);

		// The button stays disabled until Update sees all four fields filled.
		mRegisterButton.isEnabled = false;
    }

	void Update()
	{
		// Checked every frame; a missing input reference counts the same as an empty one.
		if(mAccountInput != null && !string.IsNullOrEmpty(mAccountInput.value)
		   &&mNicknameInput!= null && !string.IsNullOrEmpty(mNicknameInput.value)
		    && mPasswordInput != null && !string.IsNullOrEmpty(mPasswordInput.value)
		    && mRePasswordInput != null && !string.IsNullOrEmpty(mRePasswordInput.value))
		{
			mRegisterButton.isEnabled = true;
		}
		else
		{
			mRegisterButton.isEnabled = false;
		}
    }
	
	void Back()
	{
        GlobalData.LastScenes = "Start";
		SceneManager.LoadAppScenes("Start");
	}

	void EnterGame()
	{
        GlobalData.isStartGameScene = false;
        // Marks Register as the previous scene before opening Connecting.
        GlobalData.LastScenes = "Register";
		SceneManager.LoadAppScenes("Connecting");
	}


    /// <summary>
    /// Allows letters, digits, underscore and the CJK range U+4E00 to U+9FA5. The pattern also
    /// matches an empty string, so emptiness is checked separately. Being public, either pattern
    /// can be changed on the component.
    /// </summary>
    public string regex_name = @"(^[_A-Za-z0-9一-龥]*$)";
    public string regex_password = @"(^[_A-Za-z0-9]*$)"; 
	void SubmitRegister()
	{
		string strUserName = mAccountInput.value;
		string strNickName = mNicknameInput.value;
		string strPassword = mPasswordInput.value;
		string strRePassword = mRePasswordInput.value;
		
		if(string.IsNullOrEmpty(strUserName))
		{
			Dialog.Show( TextManager.Get("register_username_error"), ClickDialog );
			return;
		}
        if (strUserName.Contains(" "))
        {
            Dialog.Show(TextManager.Get("register_username_error"), ClickDialog);
            return;
        }

        // Username and nickname lengths use StringUtil.getStrBytesCount and must fall between 4
        // and 24, while the password below uses plain character Length.
        int username_length = StringUtil.getStrBytesCount(strUserName);
        if (username_length < 4 || username_length > 24 || !Regex.IsMatch(strUserName, regex_name))
        {
			Dialog.Show( TextManager.Get("register_username_error"), ClickDialog );
			return;
		}


        if (string.IsNullOrEmpty(strNickName))
        {
            Dialog.Show(TextManager.Get("register_nickname_error"), ClickDialog);
            return;
        }
        if (strNickName.Contains(" "))
        {
            Dialog.Show(TextManager.Get("register_nickname_error"), ClickDialog);
            return;
        }
        int nickname_length = StringUtil.getStrBytesCount(strNickName);
        if (nickname_length < 4 || nickname_length > 24 || !Regex.IsMatch(strNickName, regex_name))
        {
            Dialog.Show(TextManager.Get("register_nickname_error"), ClickDialog);
            return;
        }

		if(string.IsNullOrEmpty(strPassword))	
		{
			// Every password error clears the field and resets its input type to Standard.
			mPasswordInput.value = string.Empty;
			mPasswordInput.inputType = UIInput.InputType.Standard;
			Dialog.Show( TextManager.Get("register_password_error"), ClickDialog );
			return;
		}
		
		if(strPassword.Contains(" "))
		{
			mPasswordInput.value = string.Empty;
			mPasswordInput.inputType = UIInput.InputType.Standard;
			mRePasswordInput.value = string.Empty;
			mRePasswordInput.inputType = UIInput.InputType.Standard;
			Dialog.Show( TextManager.Get("register_password_error"), ClickDialog );
			return;
		}
		
		Regex reg_password = new Regex(regex_password);
        int password_length = strPassword.Length;
		// For example, "abc12" (5 characters) or a 17-character password is rejected, and so is
		// any character outside the pattern.
		if( password_length < 6 || password_length > 16 || !reg_password.IsMatch(strPassword) )
		{
			mPasswordInput.value = string.Empty;
			mPasswordInput.inputType = UIInput.InputType.Standard;
			mRePasswordInput.value = string.Empty;
			mRePasswordInput.inputType = UIInput.InputType.Standard;
			Dialog.Show( TextManager.Get("register_password_error"), ClickDialog );
			return;
		}
		
		if(string.IsNullOrEmpty(strRePassword))
		{
			mRePasswordInput.value = string.Empty;
			mRePasswordInput.inputType = UIInput.InputType.Standard;
			Dialog.Show( TextManager.Get("register_rePassword_error"), ClickDialog );
			return;
		}
		
		if(strRePassword.Contains(" "))
		{
			mRePasswordInput.value = string.Empty;
			mRePasswordInput.inputType = UIInput.InputType.Standard;
			Dialog.Show( TextManager.Get("register_rePassword_error"), ClickDialog );
			return;
		}

		// The comparison is exact and case-sensitive.
		if(!strRePassword.Equals(strPassword))
		{
			mRePasswordInput.value = string.Empty;
			mRePasswordInput.inputType = UIInput.InputType.Standard;
			Dialog.Show( TextManager.Get("register_rePassword_error"), ClickDialog);
			return;
		}
		
		Dialog.Show(TextManager.Get("modify_info_prompt4"));

        // The reply comes back as main id 5, sub id 10 in UIHandleMessage.
        CommModule.RegisterQuickly(conn.TGID, strUserName, strNickName, strPassword, false,string.Empty,string.Empty);
	}

    public UIPanel mSuccessPanel;
	public UILabel mUsernameLabel;
	private bool UIHandleMessage(MsgItem item)
	{
        if (item.idMain == 5 && item.idSub == 10)
        {
            WRServer_RegisterQuickly_Res res = (WRServer_RegisterQuickly_Res)item.msg;
            DebugManager.Log("UIHandleMessage--------success" + res.Success);
            if (res.Success)
            {
                DialogXlch.CloseDialog();
                mSuccessPanel.gameObject.SetActive(true);
                // The labels and SelfUserInfo take the inputs' current values when the reply
                // arrives, not a copy of the values submitted.
                mUsernameLabel.text = mAccountInput.value;
                mPasswordLabel.text = mPasswordInput.value;
                SelfUserInfo.Username = mAccountInput.value;
                SelfUserInfo.Password = mPasswordInput.value;
                JavLogo.deleteCacheData();
                DebugManager.Log("SelfUserInfo.Username======:" + SelfUserInfo.Username);
                return true;
            }
        }
        else if (item.idMain == 1 && item.idSub == 252)
        {
            SCMTaskResult res = (SCMTaskResult)item.msg;
            // Only a failed task of type 170 shows a dialog, but every message with this id pair
            // returns true.
            if (res.TaskType == 170 && !res.Success)
            {
                if (res.Info != null && res.Info.Length > 0)
                {
                    Dialog.showResult(res.Info, ClickDialog, false);
                }
                else
                {
                    Dialog.showResult(TextManager.Get("dialog_prompt3"), ClickDialog, false);
                }
            }
            return true;
        }
		
		return false;
	}
    /// <summary>
    /// Neither button triggers any action.
    /// </summary>
    public void ClickDialog(bool isOK)
    {
        if (isOK)
        {
        }
    }
}
