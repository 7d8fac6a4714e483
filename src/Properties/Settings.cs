/*
 * Extends the generated Settings class with a Save that assigns every property its own current
 * value, so each one counts as set before the base class writes them all.
 */
using System.Configuration;

namespace FalseToothWebBrowser.Properties {
    
    // 通过此类可以处理设置类的特定事件：
    //  Settings.Designer.cs 由工具生成，在此处添加自己的代码。
    internal sealed partial class Settings {
        
        //保存全部设置项：Mono 保存时会把未读取过的设置项写成空值，所以先把每一项的值重新赋一遍
        public override void Save() {
            foreach (SettingsProperty property in this.Properties) {
                this[property.Name] = this[property.Name];
            }
            base.Save();
        }
    }
}
