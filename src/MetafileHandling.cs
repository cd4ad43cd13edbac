using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Zentelix.GraphicsLib
{
    /// <summary>
    ///   メタファイル作成の関数を纏めたクラス
    /// </summary>
    public static class MetafileHandling
    {
        /// <summary>
        ///   描画についての関数とメタファイルのパスを受け取り、メタファイルを作成する
        /// </summary>
        /// <param name="Drawing">GraphicsとGraphicsUnitを受け取り、メタファイルに描画する関数</param>
        /// <param name="fileName">メタファイルのパス</param>
        /// <param name="unit">メタファイルへの描画に使われる初期単位系</param>
        public static void Execute(
            Action<Graphics, GraphicsUnit> Drawing, string fileName, GraphicsUnit unit = GraphicsUnit.Inch)
        {
            // Appends ".emf" only when the name has no extension; a name ending in "." gets just
            // "emf", so "chart." becomes "chart.emf".
            if (Path.GetExtension(fileName).Length == 0)
            {
                fileName += (fileName.EndsWith(".") ? "emf" : ".emf");
            }

            // The 1x1 bitmap supplies a reference device context; the metafile takes its
            // resolution from this HDC.
            var bmpRef = new Bitmap(1, 1);
            var graRef = Graphics.FromImage(bmpRef);
            var hdc = graRef.GetHdc();
            var metafile = new Metafile(fileName, hdc, EmfType.EmfOnly);
            // The HDC must be released before the metafile is drawn into or the Graphics is used
            // again.
            graRef.ReleaseHdc(hdc);
            graRef.Dispose();
            bmpRef.Dispose();
            // Disposing the Graphics ends the recording; disposing the metafile then writes and
            // closes the file on disk, even when Drawing throws.
            using (metafile)
            using (var gr = Graphics.FromImage(metafile)) Drawing(gr, unit);
        }
    }
}
