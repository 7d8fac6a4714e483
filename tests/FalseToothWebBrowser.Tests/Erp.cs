using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using FalseToothWebBrowser.Properties;

namespace FalseToothWebBrowser.Tests
{
    // The ERP server stand-in on a free loopback port, with the client's settings pointed at it.
    internal sealed class Erp : IDisposable
    {
        public readonly ErpServer.ErpServer Server;
        public readonly string Url;

        public Erp(string cardPrinter = "CardPDF")
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // Port 0 made the OS choose a free port; the listener is stopped so the server can
            // take that port.
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/erp";
            Server = new ErpServer.ErpServer(Url + "/");
            Server.Start();
            Settings.Default.connUrl = Url;
            // The default, CardPDF, is the printer whose PDFs the tests read back; an empty string
            // leaves the client with no card printer.
            Settings.Default.cardPrinter = cardPrinter;
            Settings.Default.Save();
        }

        public void Dispose()
        {
            Server.Stop();
        }

        // The page's toCardClient() answer: one record a card, its fields as name/value children.
        public static XmlDocument Cards(params string[][] cards)
        {
            XmlDocument doc = new XmlDocument();
            // For example, {"c1","1","12","G001"} becomes a card with cardId c1 and templateId 1,
            // billId 12 and glideNo G001, plus the nine further fields, each valued as its name, a
            // dash and the cardId, such as lt-c1. Values are inserted without escaping.
            doc.LoadXml("<cards>" + string.Concat(cards.Select(c =>
                "<card cardId=\"" + c[0] + "\" templateId=\"" + c[1] + "\">" + Field("billId", c[2]) + Field("glideNo", c[3])
                + string.Concat(new[] { "companyName", "suffererName", "clientName", "doctorName", "productName", "outDate", "timeLimit", "color", "lt" }
                    .Select(n => Field(n, n + "-" + c[0]))) + "</card>")) + "</cards>");
            return doc;
        }

        private static string Field(string name, string value)
        {
            return "<f name=\"" + name + "\" value=\"" + value + "\" />";
        }
    }
}
