/*
 * Holds a passport generation result: credentials, a result code and success flag.
 */
namespace FenteDex
{
    public class CGeneratePassportResult
    {
        public string UserName;

        public string Password;

        // 通行证返回的通行证生成错误码

        public int ResultCode;

        // 0代表通行证成功，小于0代表TCP的错误码

        public int IsSuccess;

        public string Pad;
    }
}
