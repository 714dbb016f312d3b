/*
 * Client-defined error code constants; ERR_IP_CONFIG falls inside the -1001 to -1200 range the
 * summary gives for client codes.
 */
namespace FenteDex
{
    class T3GameCode
    {
        /// <summary>
        /// 客户端的新增代码
        /// -1001 ~ -1200
        /// </summary>
        //////////////////////////////////////////////////////////////////
        ////本地客户端 自定义错误码
        //////////////////////////////////////////////////////////////////
        public const int ERR_IP_CONFIG = -1123;
    }
}
