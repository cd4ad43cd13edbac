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
            string tmp = fileName;
            if (Path.GetExtension(tmp).Length == 0)
            {
                tmp += (tmp.EndsWith(".") ? "emf" : ".emf");
            }

            // The 1x1 bitmap supplies a reference device context; the metafile takes its
            // resolution from this HDC.
            var graNotRef = Graphics.FromImage(new Bitmap(1, 1));
            var ptr = graNotRef.GetHdc();
            var metafile = new Metafile(tmp, ptr, EmfType.EmfOnly);
            // The HDC must be released before the metafile is drawn into or the Graphics is used
            // again.
            graNotRef.ReleaseHdc(ptr);
            // Disposing the Graphics ends the recording before the metafile closes the file.
            using (var gr = Graphics.FromImage(metafile)) Drawing(gr, unit);
            // Disposing the metafile writes and closes the file on disk.
            metafile.Dispose();
        }
    }
}
