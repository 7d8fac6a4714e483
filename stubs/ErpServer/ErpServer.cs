// 替身：聚力义齿加工企业管理系统的服务器（Java Web 应用，本机没有）。
// 只回答客户端请求的地址：登录页、质保卡模板、质保卡已打印的通知、导出打印用的 Excel；其余 404。
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace ErpServer
{
    public class ErpServer
    {
        private const string LoginPage = @"<!DOCTYPE html>
<html>
<head>
<meta charset=""utf-8"" />
<title>聚力义齿加工企业管理系统</title>
<script type=""text/javascript"">
function formSubmit() {
    document.getElementById('loginForm').submit();
    return true;
}
</script>
</head>
<body>
<form id=""loginForm"" method=""post"" action=""clientLogin.jsp"">
账号：<input id=""account"" name=""account"" type=""text"" />
密码：<input id=""password"" name=""password"" type=""password"" />
<button id=""loginBut"" type=""button"">登录</button>
</form>
</body>
</html>
";

        private readonly HttpListener listener = new HttpListener();
        private readonly string basePath;
        private readonly List<string> notifiedBillIds = new List<string>();

        //prefix 例如 http://127.0.0.1:8080/erp/
        public ErpServer(string prefix)
        {
            listener.Prefixes.Add(prefix);
            basePath = new Uri(prefix).AbsolutePath;
        }

        //已收到的质保卡打印通知（billIds 参数），按收到的顺序
        public string[] NotifiedBillIds
        {
            get { lock (notifiedBillIds) return notifiedBillIds.ToArray(); }
        }

        public void Start()
        {
            listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; //已停止
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    context.Response.Abort();
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.Substring(basePath.Length).TrimStart('/');
            NameValueCollection query = request.QueryString;
            string type = "text/html; charset=utf-8";
            string body;
            if (path == "clientLogin.jsp")
            {
                body = LoginPage;
            }
            else if (path == "clientXml/cardConfig.xml")
            {
                type = "text/xml; charset=utf-8";
                body = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "clientXml", "cardConfig.xml"));
            }
            else if (path == "erpIndexAction.do" && query["act"] == "notiCardPrinted")
            {
                lock (notifiedBillIds) notifiedBillIds.Add(query["billIds"]);
                Console.WriteLine("质保卡已打印：" + query["billIds"]);
                type = "text/plain; charset=utf-8";
                body = "ok";
            }
            else if (path == "toExcelServlet" && query["run"] != null)
            {
                //以 HTML 表格作为 .xls，每个请求参数一行
                type = "application/vnd.ms-excel";
                StringBuilder table = new StringBuilder("<html><head><meta charset=\"utf-8\" /></head><body><table border=\"1\">\n");
                foreach (string key in query.AllKeys)
                {
                    table.Append("<tr><td>" + WebUtility.HtmlEncode(key) + "</td><td>" + WebUtility.HtmlEncode(query[key]) + "</td></tr>\n");
                }
                body = table.Append("</table></body></html>\n").ToString();
            }
            else
            {
                context.Response.StatusCode = 404;
                body = "404 Not Found";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = type;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8080/erp/";
            new ErpServer(prefix).Start();
            Console.WriteLine("ERP 服务器替身已启动：" + prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
