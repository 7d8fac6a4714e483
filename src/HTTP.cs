/*
 * Fetches a URL with a UTF-8 WebClient and returns the body text; only WebException is caught and
 * mapped to an empty string, so any other exception reaches the caller.
 */
using System.Net;
using System.Text;

namespace FalseToothWebBrowser
{
    /// <summary>
    /// 向服务器发送请求
    /// </summary>
    public class HTTP
    {
        //GET 请求，返回应答的文字；请求失败时返回空字符串，不影响已开始的打印
        public string getHttp(string url)
        {
            try
            {
                WebClient webClient = new WebClient();
                webClient.Encoding = Encoding.UTF8;
                return webClient.DownloadString(url);
            }
            catch (WebException)
            {
                return "";
            }
        }
    }
}
