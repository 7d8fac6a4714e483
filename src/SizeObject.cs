/*
 * Holds a width and a height as public fields, both given to the constructor.
 */
namespace FalseToothWebBrowser
{
    /// <summary>
    /// 弹出窗口的尺寸
    /// </summary>
    public class SizeObject
    {
        public int width;
        public int height;

        public SizeObject(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
