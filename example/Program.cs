/*
 * Renders one log-log chart into a 380 by 290 bitmap saved as PNG and into a metafile, then prints
 * each file's size; both surfaces go through the same Draw routine.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Zentelix.GraphicsLib.Example
{
    /// <summary>
    ///   両対数グラフを描き、PNGとメタファイルに保存する例
    /// </summary>
    static class Program
    {
        /// <summary>
        ///   引数で受け取った名前でPNGとEMFを作成する
        /// </summary>
        /// <param name="args">出力ファイル名(拡張子なし)</param>
        static void Main(string[] args)
        {
            string name = args.Length > 0 ? args[0] : "chart";
            using (var bitmap = new Bitmap(380, 290))
            using (var gr = Graphics.FromImage(bitmap))
            {
                gr.Clear(Color.White);
                Draw(gr);
                bitmap.Save(name + ".png", ImageFormat.Png);
            }
            Report(name + ".png");
            // Setting PageUnit to the supplied Pixel unit first makes the metafile read Draw's
            // coordinates as pixels, as the bitmap does; the .emf report relies on Execute
            // appending that extension.
            MetafileHandling.Execute((g, u) => { g.PageUnit = u; Draw(g); }, name, GraphicsUnit.Pixel);
            Report(name + ".emf");
        }

        /// <summary>
        ///   x: 1～1000, y: 0.1～100 の両対数グラフを描く
        /// </summary>
        /// <param name="gr">Graphicsクラスのオブジェクト</param>
        static void Draw(Graphics gr)
        {
            // Each axis gives every decade a fixed pixel length: x 1..1000 spans 3 × 100 = 300 px
            // from 40, y 0.1..100 spans 3 × 70 = 210 px up from 250, exactly the rectangle drawn
            // next.
            var scale = new LogScale(gr,
                new LogScale.Values(40, 1, 1000, 100), new LogScale.Values(250, 0.1, 100, 70));
            gr.DrawRectangle(Pens.Black, 40, 40, 300, 210);
            scale.DrawAxisX(Pens.Black, 250, 10, 5);
            scale.DrawAxisY(Pens.Black, 40, 10, 5);
            scale.DrawCurve(x => 100 / x, 50, Pens.Blue);
            // Clipped to the plot, since x^2/1000 leaves the y range at both ends.
            scale.DrawLines(x => x * x / 1000, 50, Pens.Red, 40, 210);
        }

        /// <summary>
        ///   作成したファイルの名前とサイズを表示する
        /// </summary>
        static void Report(string fileName)
        {
            Console.WriteLine("{0}: {1} bytes", fileName, new FileInfo(fileName).Length);
        }
    }
}
