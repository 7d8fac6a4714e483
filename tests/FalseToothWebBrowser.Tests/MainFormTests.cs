/*
 * Tests MainForm's first-run setup, its close confirmation and its tray settings dialog, and
 * SettingForm's refusal of an empty address. The constructor saves the settings, deletes the
 * user.config file just written and reloads, so each test starts with no stored settings. OpenMain
 * can then preset firstRun, clears the static sizeMap and shows the main window while Ui.OnDialog
 * handles each dialog it raises. Each main-window test ends with Quit, which exits through the
 * tray menu. What was stored is checked through a new Settings instance, which reads the saved
 * values rather than Settings.Default's in-memory ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FalseToothWebBrowser.Properties;
using Xunit;

namespace FalseToothWebBrowser.Tests
{
    public class MainFormTests
    {
        private static MainForm OpenMain(bool? firstRun, Action<Form> onDialog)
        {
            // With null, firstRun is left as the reset settings hold it, so the first-run dialog
            // comes up.
            if (firstRun.HasValue)
            {
                Settings.Default.firstRun = firstRun.Value;
                Settings.Default.Save();
            }
            // sizeMap is static and is filled when the main window opens, as the first-run test
            // shows. Clearing it keeps an earlier test's entries out of the next test.
            MainForm.sizeMap.Clear();
            MainForm main = new MainForm();
            using (Ui.OnDialog(onDialog))
            {
                main.Show();
            }
            return main;
        }

        private static object Private(MainForm main, string field)
        {
            // Reads a private instance field by reflection. If the field is renamed, GetField
            // returns null and this throws a NullReferenceException.
            return typeof(MainForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
        }

        // The tray icon's menu item: 设置 or 退出.
        private static ToolStripItem Tray(MainForm main, string text)
        {
            ContextMenuStrip menu = (ContextMenuStrip)Private(main, "notifyIconMenu");
            return menu.Items.Cast<ToolStripItem>().Single(i => i.Text == text);
        }

        private static void Quit(MainForm main)
        {
            List<string> said = new List<string>();
            bool trayIconGone = false;
            ((NotifyIcon)Private(main, "notifyIcon")).Disposed += (sender, e) => trayIconGone = true;
            // Yes answers the exit confirmation, and the test waits because the window may be
            // disposed only after the click returns.
            using (Ui.Answer(said, DialogResult.Yes))
            {
                Tray(main, "退出").PerformClick();
                Ui.WaitFor(() => main.IsDisposed);
            }
            Assert.Equal(new[] { "确认退出系统？" }, said);
            Assert.True(trayIconGone);
        }

        // Each test starts as a first run: no settings saved yet.
        public MainFormTests()
        {
            // Saving first guarantees a user.config exists. Ordering by write time then picks the
            // file just written among any others under $HOME/.local/share, and Last throws if none
            // is found.
            Settings.Default.Save();
            string saved = Directory.GetFiles(Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".local", "share"), "user.config", SearchOption.AllDirectories)
                .OrderBy(File.GetLastWriteTimeUtc).Last();
            File.Delete(saved);
            // Reload makes Settings.Default drop the in-memory values and fall back to the
            // defaults.
            Settings.Default.Reload();
        }

        [Fact]
        public void FirstRunSetupSavesTheAddressThatTheMainWindowLoads()
        {
            List<string> said = new List<string>();
            bool savedAfterRefusal = true;
            MainForm main = OpenMain(null, dialog =>
            {
                if (dialog is FirstRunForm)
                {
                    // A blank address is refused first: the message box is answered by the else
                    // branch, and the store is read in between to check that firstRun was not
                    // saved.
                    Ui.Find<TextBox>(dialog, "connUrlBox").Text = " ";
                    Ui.Find<Button>(dialog, "okBut").PerformClick();
                    savedAfterRefusal = new Settings().firstRun;
                    // With a valid address the second click closes the dialog with the address
                    // saved.
                    Ui.Find<TextBox>(dialog, "connUrlBox").Text = "http://127.0.0.1:9/erp/";
                    Ui.Find<Button>(dialog, "okBut").PerformClick();
                }
                else
                {
                    said.Add(Ui.Message(dialog));
                    // Every other dialog is a message box here; its text is recorded and it is
                    // closed with OK.
                    dialog.DialogResult = DialogResult.OK;
                }
            });

            Assert.Equal(new[] { "服务器地址不能为空！" }, said);
            Assert.False(savedAfterRefusal);
            Settings saved = new Settings();
            // After setup, the store holds firstRun as true together with the address and a
            // dBillPrintType of "3".
            Assert.True(saved.firstRun);
            Assert.Equal("http://127.0.0.1:9/erp/", saved.connUrl);
            Assert.Equal("3", saved.dBillPrintType);
            // The address already ends in a slash, so the login page is appended directly to it.
            Assert.Equal("http://127.0.0.1:9/erp/clientLogin.jsp", Private(main, "ip"));
            Assert.Equal(800, ((SizeObject)MainForm.sizeMap["sellSendGoodsBillAction.do?act=view"]).width);
            Quit(main);
        }

        [Fact]
        public void ClosingTheWindowAsksFirst()
        {
            // firstRun is true, so no first-run dialog comes up and the handler does nothing.
            MainForm main = OpenMain(true, dialog => { });
            List<string> said = new List<string>();
            // Answering No to the confirmation must cancel the close and leave the window shown.
            using (Ui.Answer(said, DialogResult.No))
            {
                main.Close();
                // The confirmation can appear after Close returns, so the test waits for it.
                Ui.WaitFor(() => said.Count == 1);
            }
            Assert.Equal("确认退出系统？", said[0]);
            Assert.False(main.IsDisposed);
            Assert.True(main.Visible);
            Quit(main);
        }

        [Fact]
        public void TraySettingsShowAndSaveTheSettings()
        {
            Settings.Default.connUrl = "http://127.0.0.1:8080/erp";
            Settings.Default.isSaveAccount = true;
            Settings.Default.dBillPrintType = "1";
            Settings.Default.labelPrintType = "3";
            // An empty card printer, so that choosing CardPDF below is a visible change.
            Settings.Default.cardPrinter = "";
            Settings.Default.Save();
            List<object> shown = new List<object>();
            MainForm main = OpenMain(true, dialog => { });
            // The handler records what the dialog shows on opening, then edits three fields and
            // saves.
            using (Ui.OnDialog(dialog =>
            {
                shown.Add(dialog.Text);
                shown.Add(Ui.Find<TextBox>(dialog, "connUrlBox").Text);
                shown.Add(Ui.Find<CheckBox>(dialog, "isSaveAccountBox").Checked);
                shown.Add(Ui.Find<ComboBox>(dialog, "dBillPrintType").Text);
                Ui.Find<TextBox>(dialog, "connUrlBox").Text = "http://127.0.0.1:8081/erp";
                // Index 1 is stored as "2", just as the shown text "1 网页打印" stands for stored "1".
                Ui.Find<ComboBox>(dialog, "dBillPrintType").SelectedIndex = 1;
                // This selects an installed printer named CardPDF from the list of printers.
                Ui.Find<ComboBox>(dialog, "cardPrinterBox").SelectedItem = "CardPDF";
                Ui.Find<Button>(dialog, "saveBut").PerformClick();
            }))
            {
                Tray(main, "设置").PerformClick();
            }

            Assert.Equal(new object[] { "客户端设置", "http://127.0.0.1:8080/erp", true, "1 网页打印" }, shown);
            Settings saved = new Settings();
            Assert.Equal("http://127.0.0.1:8081/erp", saved.connUrl);
            Assert.Equal("2", saved.dBillPrintType);
            Assert.Equal("CardPDF", saved.cardPrinter);
            Assert.True(saved.isSaveAccount);
            // Values that were not touched, such as the checkbox and labelPrintType, keep what was
            // stored.
            Assert.Equal("3", saved.labelPrintType);
            Quit(main);
        }

        [Fact]
        public void AnEmptyServerAddressIsNotSaved()
        {
            Settings.Default.connUrl = "http://127.0.0.1:8080/erp";
            Settings.Default.dBillPrintType = "3";
            Settings.Default.Save();
            // SettingForm is opened on its own, without a main window.
            SettingForm form = new SettingForm();
            form.Show();
            List<string> said = new List<string>();
            using (Ui.Answer(said))
            {
                Ui.Find<TextBox>(form, "connUrlBox").Text = "  ";
                // A dBillPrintType choice is made in the same save, to show that it is not stored
                // either.
                Ui.Find<ComboBox>(form, "dBillPrintType").SelectedIndex = 0;
                Ui.Find<Button>(form, "saveBut").PerformClick();
            }

            Assert.Equal(new[] { "服务器地址不能为空！" }, said);
            // The refusal keeps the form open, and nothing is written: both the address and
            // dBillPrintType keep their stored values.
            Assert.True(form.Visible);
            Settings saved = new Settings();
            Assert.Equal("http://127.0.0.1:8080/erp", saved.connUrl);
            Assert.Equal("3", saved.dBillPrintType);
            form.Close();
        }
    }
}
