/*
 * Maps data values onto a drawing surface with logarithmic axes, then draws tick marks and sampled
 * function graphs through a caller-owned Graphics. Each axis is described by a Values struct
 * holding the screen origin, the data range and the screen length of one decade, and X and Y
 * convert data to screen coordinates from it. DrawAxisX and DrawAxisY walk the tick positions
 * through DrawScale. DrawLines and DrawCurve sample the function geometrically across the x range
 * in DrawGraph and pass the points to the matching Graphics call.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Zentelix.GraphicsLib
{
    /// <summary>
    ///   両軸ともに対数目盛であるグラフ上に数値データを描画するためのクラス
    /// </summary>
    public class LogScale
    {
        /// <summary>
        ///   コンストラクタ。Graphicsから、目盛の値情報と相対スケールを設定する
        /// </summary>
        /// <param name="gr">Graphicsクラスのオブジェクト</param>
        /// <param name="u">x座標軸の値</param>
        /// <param name="v">y座標軸の値. 省略した場合、y座標は線形として扱う</param>
        public LogScale(Graphics gr, Values u, Values? v = null)
        {
            // Without v, y_ is the default struct with every field zero.
            gr_ = gr; x_ = u; y_ = v ?? new Values();
            mode_ = v.HasValue ? Mode.Log : Mode.Linear;
            // eps_ is set only in Log mode; in Linear mode it stays 0.
            if (v.HasValue) eps_ = 0.0001 * y_.min;
        }

        /// <summary>
        ///   x座標に対するグラフ上での座標値を返す
        /// </summary>
        /// <param name="x">x座標</param>
        /// <returns>グラフ上のx座標値</returns>
        public float X(double x)
        {
            // With org 50, dec 100 and min 1, x = 100 gives 50 + 100·log10(100) = 250, so dec is
            // the screen length of one factor of ten.
            return x_.org + x_.dec * (float)Math.Log10(x / x_.min);
        }

        /// <summary>
        ///   y座標に対するグラフ上での座標値を返す
        /// </summary>
        /// <param name="y">y座標</param>
        /// <returns>グラフ上でのy座標値</returns>
        public float Y(double y)
        {
            // Clamping keeps zero or negative values finite: with min 10, eps_ is 0.001, so y = 0
            // is plotted four decades below min instead of producing an infinite logarithm.
            if (y < eps_) y = eps_;
            // The result is subtracted from org because screen y grows downward, so larger values
            // sit higher.
            return y_.org - y_.dec * (float)Math.Log10(y / y_.min);
        }

        /// <summary>
        ///   x座標の軸を描く
        /// </summary>
        /// <param name="aPen">Penクラスのオブジェクト</param>
        /// <param name="y0">x座標の軸のy座標値</param>
        /// <param name="h1">目盛の長さ(10, 100, 1000, ...)</param>
        /// <param name="h2">目盛の長さ(2，3，4，...，9)</param>
        public void DrawAxisX(Pen aPen, float y0, float h1, float h2=0f)
        {
            // A zero minor length means minor ticks use the major length.
            if (h2 == 0f) h2 = h1;
            // Ticks rise from y0 toward smaller screen y, and PowersOf10 gives the h1 length at
            // 10, 100 and so on.
            DrawScale(x_, x => gr_.DrawLine(aPen,
                X(x), y0, X(x), y0 - (PowersOf10(x) ? h1 : h2)
                ));
        }

        /// <summary>
        ///   y座標の軸を描く
        /// </summary>
        /// <param name="aPen">Penクラスのオブジェクト</param>
        /// <param name="x0">y座標の軸のx座標値</param>
        /// <param name="w1">目盛の長さ(10, 100, 1000, ...)</param>
        /// <param name="w2">目盛の長さ(2，3，4，...，9)</param>
        public void DrawAxisY(Pen aPen, float x0, float w1, float w2=0f)
        {
            if (w2 == 0f) w2 = w1;
            // Ticks extend rightward from x0.
            DrawScale(y_, y => gr_.DrawLine(aPen,
                x0, Y(y), x0 + (PowersOf10(y) ? w1 : w2), Y(y)
                ));
        }

        /// <summary>
        ///   LinesによりグラフをLog-Log Scaleで描画する
        /// </summary>
        public void DrawLines(Func<double, double> y, int nPoints, Pen aPen,
            float y0 = 0f, float size = 0f, SmoothingMode mode = SmoothingMode.AntiAlias)
        {
            DrawGraph(y, nPoints, aPen, gr_.DrawLines, y0, size, mode);
        }

        /// <summary>
        ///   CurveによりグラフをLog-Log Scaleで描画する
        /// </summary>
        /// <param name="y">y = y(x)なる関数</param>
        /// <param name="nPoints">点の数</param>
        /// <param name="aPen">Penクラスのオブジェクト</param>
        /// <param name="y0">描画の開始点におけるグラフのy座標値</param>
        /// <param name="size">描画の幅. 0の場合はクリッピングはしない</param>
        public void DrawCurve(Func<double, double> y, int nPoints, Pen aPen,
            float y0 = 0f, float size = 0f, SmoothingMode mode = SmoothingMode.AntiAlias)
        {
            DrawGraph(y, nPoints, aPen, gr_.DrawCurve, y0, size, mode);
        }

        // ===== メンバー変数 =====

        /// <summary>
        ///   座標軸の情報を含む構造体
        /// </summary>
        public struct Values
        {
            public readonly float org;
            public readonly float min;
            public readonly float max;
            public readonly float dec;
            public Values(double u0, double uMin, double uMax, double uDec)
            {
                org = (float)u0; min = (float)uMin; max = (float)uMax; dec = (float)uDec;
            }
        }
        private readonly Values x_;
        private readonly Values y_;
        private readonly Graphics gr_;       // Graphicsクラスのパラメータ
        private readonly Mode mode_;
        private enum Mode {Log, Linear}
        private readonly double eps_;    // yの最小値 (y_.min*0.0001)

        // ===== Privateメンバ関数 =====

        /// <summary>
        ///   x, y座標に対応するグラフ情報を取得し、引数で受け取った関数によりグラフを描画する
        /// </summary>
        /// <param name="y">y = y(x)なる関数</param>
        /// <param name="nPoints">点の数</param>
        /// <param name="aPen">Penクラスのオブジェクト</param>
        /// <param name="Draw">描画関数. CurveあるいはLinesを参照せよ</param>
        /// <param name="y0">描画の開始点におけるグラフのy座標値</param>
        /// <param name="size">描画の幅. 0の場合はクリッピングはしない</param>
        /// <param name="mode">アンチエイリアスの指定をする</param>
        private void DrawGraph(Func<double, double> y, int nPoints, Pen aPen,
            Action<Pen, PointF[]> Draw, float y0, float size, SmoothingMode mode)
        {
            // r spaces the samples evenly on the log axis: min 1, max 1000 and nPoints 4 give r =
            // 10 and samples 1, 10, 100, 1000.
            double r = Math.Pow(x_.max / x_.min, 1.0 / (nPoints - 1));   // 描画する点の相対値
            // In Linear mode the function's result is used as the screen coordinate unchanged; in
            // Log mode it goes through Y.
            var yGraph = (Func<double, float>)(
                x => (mode_ == Mode.Linear) ? (float)y(x) : Y(y(x))
                );
            double xNow = x_.min;
            var Points = new PointF[nPoints];
            for (int i = 0; i < nPoints - 1; ++i)
            {
                Points[i] = new PointF(X(xNow), yGraph(xNow));
                xNow *= r;
            }
            // The last point is computed from x_.max directly, so rounding in the repeated
            // products cannot leave the graph short of the axis end.
            Points[nPoints - 1] = new PointF(X(x_.max), yGraph(x_.max));

            // クリッピング
            if (size != 0f)
                gr_.SetClip(new RectangleF(x_.org, y0, X(x_.max) - X(x_.min), size));
            // 描画
            gr_.SmoothingMode = mode;
            Draw(aPen, Points);
            // Smoothing and clip are reset so later drawing on gr_ does not inherit them;
            // ResetClip runs even when size is 0.
            gr_.SmoothingMode = SmoothingMode.Default;
            // クリッピングを解除
            gr_.ResetClip();
        }

        /// <summary>
        ///   座標軸の目盛を描くStepを行い、それぞれで引数に取った関数を実行する
        /// </summary>
        /// <param name="value">座標軸の値を格納した構造体</param>
        /// <param name="DrawLine">目盛値を受け取って何らかの描画をする関数</param>
        private void DrawScale(Values value, Action<float> DrawLine)
        {
            // i is the decade exponent of min and n the number of decades up to max.
            int i = (int)Math.Floor(Math.Log10(value.min));
            int n = (int)Math.Floor(Math.Log10(value.max)) - i;
            DrawLine(value.min);
            float dn = (float)Math.Pow(10, i);
            // next is the first multiple of the step above min; with min 2 and max 500 the ticks
            // fall at 3–9, 10–90 and 100–400, plus end ticks at 2 and 500.
            float next = (float)(Math.Floor(value.min / dn) + 1) * dn;
            for (int j = 0; j <= n; ++j)
            {
                float max = Math.Min(10 * dn, value.max);
                // The 0.99 factor keeps a tick from landing on the decade boundary or value.max,
                // which the next pass or the final DrawLine draws.
                for (float x = next; x < max * (1 - 0.01f); x += dn) {
                    DrawLine(x);
                }
                // The next decade starts at its own boundary and steps by it.
                dn = max;
                next = dn;
            }
            DrawLine(value.max);
        }

        /// <summary>
        /// Calls to Test are removed from builds without the DEBUG symbol.
        /// </summary>
        [Conditional("DEBUG")]
        private void Test(Mode mode, string str)
        {
            // It acts only when the current mode matches, then shows str and ends the process.
            if (mode_ != mode) return;
            MessageBox.Show(str);
            Environment.Exit(0);
        }
        /// <summary>
        /// True when log10(x) is within 0.01 of an integer, so float error in tick values such as
        /// 100 still counts as a power of ten.
        /// </summary>
        Func<float, bool> PowersOf10 = x =>
            Math.Abs(Math.Log10(x) - Math.Round(Math.Log10(x))) < 0.01
            ;
    }
}
