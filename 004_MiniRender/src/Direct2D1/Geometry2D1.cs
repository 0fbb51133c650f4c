/*
 * Builds one filled Direct2D path figure step by step and reports its bounds. Calls must run in
 * order: Begin opens the geometry's sink and starts the figure, the Add methods append segments
 * from the current point, and End closes the figure and releases the sink. Renderer2D1 draws or
 * fills the result through the internal Geometry property.
 */
using SharpDX;
using SharpDX.Direct2D1;
using System;

namespace MiniRender.Direct2D1
{
    public sealed class Geometry2D1
        : IDisposable
    {
        /// <summary>
        /// 2D 自在なポリゴン形状 
        /// </summary>
        /// <param name="render">レンダラーを指定してください。</param>
        public Geometry2D1(Renderer2D1 render)
        {
            // Geometry creator
            Geometry = new SharpDX.Direct2D1.PathGeometry(render.DX2D1Factory);
        }

        // Dispose
        public void Dispose()
        {
            Geometry.Dispose();
        }

        public void Begin(SharpDX.Vector2 startPoint)
        {
            // Direct2D lets a path geometry be opened only once, so each instance holds a single
            // Begin/End sequence. creator stays null until this line runs.
            creator = Geometry.Open();
            creator.BeginFigure(startPoint, SharpDX.Direct2D1.FigureBegin.Filled);
        }
        public void End(SharpDX.Direct2D1.FigureEnd option)
        {
            creator.EndFigure(option);
            // After Close the sink accepts no more segments and is released. Bounds and drawing
            // should only be used once End has run.
            creator.Close();
            creator.Dispose();
        }

        public void AddArc(SharpDX.Direct2D1.ArcSegment arc)
        {
            creator.AddArc(arc);
        }
        public void AddArc(SharpDX.Direct2D1.ArcSegment[] arc)
        {
            // The sink has no batch arc call, so arcs are added one at a time in array order.
            for (int i = 0; i < arc.Length; i++)
                creator.AddArc(arc[i]);
        }
        public void AddBezier(SharpDX.Direct2D1.BezierSegment bezier)
        {
            creator.AddBezier(bezier);
        }
        public void AddBezier(SharpDX.Direct2D1.BezierSegment[] bezier)
        {
            creator.AddBeziers(bezier);
        }
        public void AddBezier(SharpDX.Direct2D1.QuadraticBezierSegment bezier)
        {
            creator.AddQuadraticBezier(bezier);
        }
        public void AddBezier(SharpDX.Direct2D1.QuadraticBezierSegment[] bezier)
        {
            creator.AddQuadraticBeziers(bezier);
        }
        public void AddLine(SharpDX.Vector2 line)
        {
            creator.AddLine(line);
        }
        public void AddLine(SharpDX.Vector2[] line)
        {
            creator.AddLines(line);
        }

        private SharpDX.Direct2D1.GeometrySink creator;

        public RectangleF GetRect()
        {
            return Geometry.GetBounds();
        }

        public Size2F GetSize()
        {
            // Bounds are taken with no transform. For a path spanning (10,20) to (50,80), the size
            // is 40 × 60.
            RectangleF rect = Geometry.GetBounds();
            return new Size2F(rect.Width, rect.Height);
        }

        /// <summary>
        /// 内部利用でのみ、変更することによるインスタンスの変化を受けられるようにしています。
        /// </summary>
        SharpDX.Direct2D1.PathGeometry pathGeometry;
        internal SharpDX.Direct2D1.PathGeometry Geometry { get => pathGeometry; private set => pathGeometry = value; }
    }
}
