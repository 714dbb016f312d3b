/*
 * Named string constants for client message codes, grouped into general connection and login
 * errors, account registration and password change. Each value is the field's own name, except
 * Err_FSAddressMapping, so code that passes these fields on passes that name text. The prefixes
 * Err_, Wrn_, Inf_ and Info_ are part of the values, so any match on them must use the exact text.
 */
namespace Common
{
	public class MsgCode
	{
		/// <summary>
		/// The fields are static but neither readonly nor const, so any code can reassign them at
		/// run time.
		/// </summary>
		public static string Err_InvalidAssetPath = "Err_InvalidAssetPath";
        
        public static string Err_InvalidAccount = "Err_InvalidAccount"; 
        public static string Err_NullPassword = "Err_NullPassword";
        public static string Err_NetworkClosed = "Err_NetworkClosed";
        public static string Wrn_RunWithGprs = "Wrn_RunWithGprs";        
        
        public static string Wrn_SlowNetwork = "Wrn_SlowNetwork"; 
        public static string Inf_ServiceBusy = "Inf_ServiceBusy";
        public static string Wrn_RequestFrequently = "Wrn_RequestFrequently"; 
        public static string Info_ServiceInMaintaining = "Info_ServiceInMaintaining";
        public static string Err_ConnectGameServer = "Err_ConnectGameServer"; 
        
        public static string Err_LoginFailed = "Err_LoginFailed";   
        public static string Err_HttpRequestTimeout = "Err_HttpRequestTimeout"; 
        public static string Err_HttpNoResponse = "Err_HttpNoResponse";  
        public static string Err_DomainConfig = "Err_DomainConfig";  
        public static string Err_FetchShardList = "Err_FetchShardList";
        
        public static string Err_InvalidFsAddress = "Err_InvalidFsAddress";
        public static string Err_FsAddrNullOrCookieNull = "Err_FsAddrNullOrCookieNull";
        /// <summary>
        /// Its value ends in "Null" while the field name does not; this is the one field whose
        /// value differs from its name.
        /// </summary>
        public static string Err_FSAddressMapping = "Err_FSAddressMappingNull";
        
        /// <summary>
        /// 注册账号
        /// </summary>
        public static string Err_AccountEmpty = "Err_AccountEmpty";
        public static string Err_AccountTooLong = "Err_AccountTooLong";
        public static string Err_AccountTooShort = "Err_AccountTooShort";
        public static string Err_AccountInvalid = "Err_AccountInvalid";
        public static string Err_AccountFirst = "Err_AccountFirst";
        public static string Err_PasswordTooLong = "Err_PasswordTooLong";
        public static string Err_PasswordTooShort = "Err_PasswordTooShort";
        public static string Err_PasswordInvalid = "Err_PasswordInvalid";
        public static string Err_RegisterAccountFaild = "Err_RegisterAccountFaild";
        public static string Info_RegisterAccountSuccess = "Info_RegisterAccountSuccess"; 

        /// <summary>
        /// 修改密码
        /// </summary>
        public static string Err_PasswdNotMatch = "Err_PasswdNotMatch";
        public static string Err_OldAccountNotExist = "Err_OldAccountNotExist";
        public static string Err_AccountEqualPasswd = "Err_AccountEqualPasswd";
		public static string Info_ProtocalUpdraded = "Info_ProtocalUpdraded";
	}
};
