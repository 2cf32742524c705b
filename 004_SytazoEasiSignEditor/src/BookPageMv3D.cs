/*
 * A 3D book page for the flip animation. The caller sets MeshGeometry3DPositions and the angles,
 * then calls InitData to build the model, then GoAnimation. InitData creates the rotation that
 * GoAnimation animates, so calling GoAnimation first fails. Both methods add 90 degrees to the
 * public angles, because the mesh lies in the x = 0 plane.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// 翻页动画的书页：正面、背面各一画刷的四边形，绕书脊（Y 轴）转动。
    /// 角度 0 时书页在书脊右侧、正面朝向镜头；180 时翻到左侧、背面朝向镜头；360 时回到右侧。
    /// </summary>
    public class BookPageMv3D
    {
        #region Fields

        private readonly Brush _frontBrush;

        private readonly Brush _backBrush;

        private AxisAngleRotation3D _rotation;

        #endregion

        public BookPageMv3D(Brush front, Brush back)
        {
            _frontBrush = front;
            _backBrush = back;
            // By default the page turns from 0 to 180, which is right to left.
            AngleEnd = 180;
        }

        #region Properties

        public double AngleStart { get; set; }

        public double AngleEnd { get; set; }

        /// <summary>
        /// 书页的四个角：书脊下、书脊上、外侧上、外侧下（GetPagePositions 的顺序）
        /// </summary>
        public Point3DCollection MeshGeometry3DPositions { get; set; }

        public ModelVisual3D ModelVisual3DInstance { get; private set; }

        #endregion

        public event Action OnAnimationCompleted;

        /// <summary>
        /// 建立双面的四边形；四个角在 x = 0 平面内，转 AngleStart + 90 度（绕 -Y）后平放到书脊右侧
        /// </summary>
        public void InitData()
        {
            var mesh = new MeshGeometry3D
            {
                Positions = MeshGeometry3DPositions,
                TextureCoordinates = new PointCollection { new Point(0, 1), new Point(0, 0), new Point(1, 0), new Point(1, 1) },
                TriangleIndices = new Int32Collection { 0, 3, 2, 0, 2, 1 }
            };
            var model = new GeometryModel3D(mesh, new DiffuseMaterial(_frontBrush))
            {
                BackMaterial = new DiffuseMaterial(_backBrush)
            };
            // The axis points down the Y axis, and 90 degrees are added. AngleStart 0 therefore
            // becomes a 90-degree rotation, which lays the x = 0 quad flat to the right of the
            // spine.
            _rotation = new AxisAngleRotation3D(new Vector3D(0, -1, 0), AngleStart + 90);
            ModelVisual3DInstance = new ModelVisual3D { Content = model, Transform = new RotateTransform3D(_rotation) };
        }

        /// <summary>
        /// 从 AngleStart 转到 AngleEnd，结束时触发 OnAnimationCompleted
        /// </summary>
        public void GoAnimation()
        {
            // For example, AngleStart 0 and AngleEnd 180 animate the rotation from 90 to 270 over
            // 800 ms.
            var animation = new DoubleAnimation(AngleStart + 90, AngleEnd + 90, TimeSpan.FromMilliseconds(800));
            animation.Completed += (sender, e) => OnAnimationCompleted?.Invoke();
            _rotation.BeginAnimation(AxisAngleRotation3D.AngleProperty, animation);
        }
    }
}
