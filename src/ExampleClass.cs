using UnityEngine;
using System.Collections.Generic;

// 本程序只做显示使用
public class ExampleClass : MonoBehaviour
{
	// lines;
    private Line LineX,LineY,LineZ;

    // 设置材质的方法
    private static Material lineMaterial;
    //the point count;
    public int lineCount = 100;

    // the radius of centers;
    public float radius = 3.0F;
    // Use this for initialization
    void Start()
    {
        LineX = new Line(Color.red);
        LineY = new Line(Color.green);
        LineZ = new Line(Color.blue);
    }

    /// <summary>
    /// Adds one sample to each of the three lines. Start must have run first, or the lines are
    /// null.
    /// </summary>
    public void AddPoint(Vector3 point)
    {
        LineX.AddPoint(point.x);
        LineY.AddPoint(point.y);
        LineZ.AddPoint(point.z);
    }

    static void CreateLineMaterial()
    {
        // Unity has a built-in shader that is useful for drawing
        // simple colored things.
        if (!lineMaterial)
        {
            // The material is static, so it is created once and shared by every instance.
            // HideAndDontSave keeps it out of the scene and from being unloaded as unused.
            Shader shader = Shader.Find("Hidden/Internal-Colored");
            lineMaterial = new Material(shader);
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            // Turn on alpha blending
            lineMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            lineMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            // Turn backface culling off
            lineMaterial.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
            // Turn off depth writes
            lineMaterial.SetInt("_ZWrite", 0);
        }
    }

    // Will be called after all regular rendering is done
    public void OnRenderObject()
    {
        CreateLineMaterial();
        // Apply the line material
        lineMaterial.SetPass(0);
        // Push and Pop keep the orthographic matrix from leaking into other rendering. LoadOrtho
        // maps both axes from 0 to 1 across the screen, as GeneratePoint expects.
        GL.PushMatrix();
        // Set transformation matrix for drawing to
        GL.LoadOrtho();
        LineX.DrawLine();
        LineY.DrawLine();
        LineZ.DrawLine();
        GL.PopMatrix();
    }

    /// <summary>
    ///  Line 类代表一个线性图形
    /// </summary>
    [System.Serializable]
    public class Line
    {
        public Color LineColor;
        // 存储的点集
        [HideInInspector]
        public List<float> Points = new List<float>();
        // 设置区间的最大和最小值
        private float MaxValue = 180f;
        private float MinValue = -180f;

        /// <summary>
        /// In oscilloscope mode at most this many samples are kept. It also sets the x spacing to
        /// 1/pointCount.
        /// </summary>
        public int pointCount = 1000;

        //缩放比例 调整波形高度
        private float Amplitude = 1f;
        // 加载时反转
        private bool ioscilloscope = true;
        /// <summary>
        /// 初始化方法
        /// </summary>
        /// <param name="color"></param>
        public Line(Color color)
        {
            LineColor = color;
        }

        #region 其他方法
        // 判断属性的选项
        public bool IOscilloscope
        {
            get { return ioscilloscope; }
            set
            {
                //设置波形模式和预览模式 设置后初始化图形数据
                if (value != ioscilloscope)
                {
                    // ChangeMode runs only on an actual change, so setting the same value keeps
                    // the data.
                    ioscilloscope = value;
                    ChangeMode();
                }
            }
        }
        // 添加点
        public void AddPoint(float point)
        {
            if (null == Points)
            {
                Points = new List<float>();
            }
            Points.Add(point);
            // 第一个条件说明是波形模式
            if (ioscilloscope && Points.Count > pointCount)
            {
                // Drops the oldest samples so that at most pointCount remain; e.g. 1003 points
                // with pointCount 1000 removes three from the front.
                int totalCount = Points.Count;
                // i记录波形模式时队列元素个数
                for (int i = 0; i < totalCount - pointCount; i++)
                {
                    Points.RemoveAt(0);
                }
            }
            // 此处判断和设置最大和最小值
            if (point > MaxValue)
            {
                MaxValue = point;
            }
            if (point < MinValue)
            {
                MinValue = point;
            }
        }


        // 取值的方法
        // 得到无带函样值
        public virtual float GetRawValue(int i)
        {
            return Points[i];
        }
        // 得到视口空间值，配合旋转等瞬时数据：绝对值一样的不代表在相同位置
        public virtual float GetViewSpaceValue(int i)
        {
            // Maps the current range onto 0 to 1; e.g. with -180 to 180, a value of 90 gives
            // 270/360 = 0.75.
            float dis = MaxValue - MinValue;
            return (GetRawValue(i) - MinValue) / dis;
        }

        // 根据索引产生每个点的向量
        protected virtual Vector3 GeneratePoint(int i)
        {
            //计算刻度
            int totalCount = Points.Count;

            // 横坐标增量               
            float addX = 1.0f / pointCount;
            // 当前x坐标 x方向从左向右
            float curX = 1.0f - (totalCount - i) * addX;
            // The newest point sits at x = 1 - 1/pointCount. With 1000 points and pointCount 1000,
            // i = 0 lands at x = 0.
            float curY = GetViewSpaceValue(i) * Amplitude;

            // 创建坐标     
            Vector3 curPos = new Vector3(curX, curY, 0);
            return curPos;
        }

        // draw lines.
        public virtual void DrawLine()
        {
            GL.Begin(GL.LINES);
            GL.Color(LineColor);
            // Each consecutive pair is drawn as its own segment, so fewer than two points draw
            // nothing.
            for (int i = 1; i < Points.Count; i++)
            {
                GL.Vertex(GeneratePoint(i - 1));
                GL.Vertex(GeneratePoint(i));
            }
            GL.End();
        }

        /// <summary>
        /// Restores the range to -180 to 180 and empties the samples, so data from the old mode is
        /// not shown.
        /// </summary>
        private void ChangeMode()
        {
            //将最大，最小值置为0
            MinValue = -180f;
            MaxValue = 180f;
            // 将点清空
            Points = null;
            Points = new List<float>();
        }
        #endregion
    }

}
