using Common;
using FenteDex;

/// <summary>
/// Checks an account name or password before it is sent, and says what is wrong with it.
/// An account is 4 to 30 letters, digits or '_' and starts with a letter; a password is 6 to 20
/// visible ASCII characters.
/// </summary>
public class AccountManager : Singleton<AccountManager>
{
    public bool IsAccountValid(string account)
    {
        string error = null;
        if (string.IsNullOrEmpty(account))
            error = MsgCode.Err_AccountEmpty;
        else if (account.Length < 4)
            error = MsgCode.Err_AccountTooShort;
        else if (account.Length > 30)
            error = MsgCode.Err_AccountTooLong;
        else if (!char.IsAsciiLetter(account[0]))
            error = MsgCode.Err_AccountFirst;
        else
        {
            foreach (char c in account)
            {
                if (!char.IsAsciiLetterOrDigit(c) && c != '_')
                    error = MsgCode.Err_AccountInvalid;
            }
        }
        return Check(error);
    }

    public bool IsPasswdValid(string passwd)
    {
        string error = null;
        if (string.IsNullOrEmpty(passwd))
            error = MsgCode.Err_NullPassword;
        else if (passwd.Length < 6)
            error = MsgCode.Err_PasswordTooShort;
        else if (passwd.Length > 20)
            error = MsgCode.Err_PasswordTooLong;
        else
        {
            foreach (char c in passwd)
            {
                if (c <= ' ' || c > '~')
                    error = MsgCode.Err_PasswordInvalid;
            }
        }
        return Check(error);
    }

    private bool Check(string error)
    {
        if (error == null)
        {
            return true;
        }
        RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(error);
        return false;
    }
}
