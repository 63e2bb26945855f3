/*
 * Builds the visible movie surface for one ScreenType under a child named "Display" and gives it a
 * material. Switch destroys the old Display and builds either a plane or spheres from the "Sphere"
 * resource. Stereo types get two meshes, each with UVs covering one half of the texture, placed on
 * the left-only and right-only layers; mono types use one object as both lgo and rgo. Attach swaps
 * the material on lgo and rgo, and Resize scales the whole object to the video aspect for plane
 * types only. The media controller calls Attach, then Switch, then Resize.
 */
using UnityEngine;
public class VFMovieScreen : MonoBehaviour
{

	void Start () {
		
	}

    /// <summary>
    /// The order of values matters: callers treat values below CylinderFlat360 as plane types, and
    /// Resize acts only on values up to PlaneUD3D.
    /// </summary>
    public enum ScreenType
    {
        None,
        Plane2D,
        PlaneLR3D,
        PlaneUD3D,
        CylinderFlat360,
        Surround2D,
        SurroundLR3D,
        SurroundFB3D,
        SurroundUD3D,
        SurroundFB,
    }
    public enum eye_states
    {
        L_R,
        R_L
    }
    /// <summary>
    /// Set by Switch, and read by SwitchLR and Resize.
    /// </summary>
    protected ScreenType current_screen = ScreenType.None;

    [HideInInspector]
    public Material mat;

    [HideInInspector]
    public GameObject DisplayGO = null;

    [HideInInspector]
    public GameObject lgo;
    [HideInInspector]
    public GameObject rgo;

    /// <summary>
    /// Is in black screen.
    /// </summary>
    protected bool bInblackScreen=false;

    /// <summary>
    /// 放大倍数，
    /// </summary>
    public float scale_factor=6;


    /// <summary>
    /// Stays at 16:9 until Resize sets it from a width and height.
    /// </summary>
    [HideInInspector]
    public float current_aspect = 16f/9f;

    /// <summary>
    /// Layer for mono screens only; stereo halves use VFConfig.LeftOnlyLayer and
    /// VFConfig.RightOnlyLayer instead.
    /// </summary>
    public int ScreenLayer=25;

    public virtual void Attach(Material _mat)
    {
        // The material is stored so that screens built by a later Switch use it; before the first
        // Switch, lgo and rgo are unset, so only this assignment happens. Both eyes share this one
        // material instance.
        mat = _mat;
        //refresh left and right eye screen
        if (!lgo || !rgo)
        {
            return;
        }
        lgo.GetComponent<Renderer>().material = _mat;
        rgo.GetComponent<Renderer>().material = _mat;
        
    }
    
    /// <summary>
    /// Attach the specified _tx.
    /// </summary>
    /// <param name="_tx">Tx.</param>
    public virtual void Attach(Texture2D _tx,Shader shader)
    {
        // A new Material is made on each call, and the previous one is not destroyed here.
        mat = new Material(shader);
        mat.mainTexture = _tx;
        //refresh left and right eye screen
        if (!lgo || !rgo)
        {
            return;
        }
        lgo.GetComponent<Renderer>().material = mat;
        rgo.GetComponent<Renderer>().material = mat;
        
    }
    
    /// <summary>
    /// Creates the children.
    /// </summary>
    /// <returns>The children.</returns>
    /// <param name="parent">Parent.</param>
    /// <param name="name">Name.</param>
    protected static GameObject CreateChildren(GameObject parent, string name)
    {
        // Sets local position and world rotation to zero, so the child lines up with the world
        // axes whatever the parent's rotation.
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.eulerAngles = Vector3.zero;
        return go;
    }

    /// <summary>
    /// Creates the Plane2D screen.
    /// </summary>
    /// <param name="Display">Display.</param>
    protected void Create2DScreen(GameObject Display)
    {
        // A 1x1 vertical plane centred on Display; Resize then sets the aspect by scaling this
        // object's ancestor.
        GameObject screen_go = new GameObject("MovieScreen");
        // Set up main mesh rendering mechanisms
        screen_go.AddComponent<MeshFilter>().mesh = VFMeshes.CreatePlane(1,1, 1f, 1f, VFMeshes.VFPlane.Orientation.Vertical, VFMeshes.VFPlane.AnchorPoint.Center, false);
        screen_go.AddComponent<MeshRenderer>();
        screen_go.transform.parent = Display.transform;
        screen_go.transform.localPosition = Vector3.zero;
        screen_go.GetComponent<Renderer>().material = mat;
        screen_go.layer = ScreenLayer;
        screen_go.transform.localScale = Vector3.one;

        // One object serves both eyes, so SwitchLR returns early for this type.
        lgo =rgo= screen_go;

        //update object name 
        screen_go.name = "2DScreen";
    }

    /// <summary>
    /// Creates the Planer left and right screen
    /// </summary>
    /// <param name="Display">Display.</param>
    protected virtual void Create3DLRScreen(GameObject Display)
    {

        GameObject screen_go = new GameObject("LeftScreen");
        // Set up main mesh rendering mechanisms
        screen_go.AddComponent<MeshFilter>().mesh = VFMeshes.CreatePlane(1,1, 1f, 1f, VFMeshes.VFPlane.Orientation.Vertical, VFMeshes.VFPlane.AnchorPoint.Center,false);
        screen_go.AddComponent<MeshRenderer>();
        screen_go.transform.parent = Display.transform;
        screen_go.transform.localPosition = Vector3.zero;
        screen_go.GetComponent<Renderer>().material = mat;
        screen_go.layer = VFConfig.LeftOnlyLayer;
        screen_go.transform.localScale = Vector3.one;
        lgo = screen_go;
        screen_go.name = "LeftScreen";
        Vector2[] uvs = screen_go.GetComponent<MeshFilter>().mesh.uv;
        
        for (int i = 0; i < uvs.Length; i++)
        {
            // Maps u from 0..1 to 0..0.5, so this mesh samples the left half of a side-by-side
            // frame; u=1 becomes 0.5.
            uvs[i].x /= 2;
        }
        screen_go.GetComponent<MeshFilter>().mesh.uv = uvs;

        //Create Right screen
        screen_go = new GameObject("RightScreen");
        // Set up main mesh rendering mechanisms
        screen_go.AddComponent<MeshFilter>().mesh = VFMeshes.CreatePlane(1, 1, 1f, 1f, VFMeshes.VFPlane.Orientation.Vertical, VFMeshes.VFPlane.AnchorPoint.Center,false);
        screen_go.AddComponent<MeshRenderer>();
        
        screen_go.transform.parent = Display.transform;
        screen_go.transform.localPosition = Vector3.zero;
        screen_go.GetComponent<Renderer>().material = mat;
        screen_go.layer = VFConfig.RightOnlyLayer;
        screen_go.transform.localScale = Vector3.one;
        rgo = screen_go;
        screen_go.name = "RightScreen";
        uvs = screen_go.GetComponent<MeshFilter>().mesh.uv;
        
        for (int i = 0; i < uvs.Length; i++)
        {
            // Maps u into 0.5..1: u=0 becomes 0.5 and u=1 stays 1, which is the right half.
            uvs[i].x = 0.5f + uvs[i].x / 2;
        }
        screen_go.GetComponent<MeshFilter>().mesh.uv = uvs;
    }
    /// <summary>
    /// Creates the Planer up and down screen
    /// </summary>
    /// <param name="Display">Display.</param>
    protected virtual void Create3DUDScreen(GameObject Display)
    {
        GameObject screen_go = new GameObject("LeftScreen");
        // Set up main mesh rendering mechanisms
        screen_go.AddComponent<MeshFilter>().mesh = VFMeshes.CreatePlane(1, 1, 1f, 1f, VFMeshes.VFPlane.Orientation.Vertical, VFMeshes.VFPlane.AnchorPoint.Center,false);
        screen_go.AddComponent<MeshRenderer>();
        screen_go.transform.parent = Display.transform;
        screen_go.transform.localPosition = Vector3.zero;
        screen_go.GetComponent<Renderer>().material = mat;
        screen_go.layer = VFConfig.LeftOnlyLayer;
        screen_go.transform.localScale = Vector3.one;
        lgo = screen_go;
        screen_go.name = "UpScreen";
        Vector2[] uvs = screen_go.GetComponent<MeshFilter>().mesh.uv;

        for (int i = 0; i < uvs.Length; i++)
        {
            // The v range 0..1 becomes 0..0.5, the half of the texture with the smaller v, and
            // this mesh goes on the left-only layer.
            uvs[i].y /= 2;
        }
        screen_go.GetComponent<MeshFilter>().mesh.uv = uvs;
        //Create Right screen
        screen_go = new GameObject("RightScreen");
        // Set up main mesh rendering mechanisms
        screen_go.AddComponent<MeshFilter>().mesh = VFMeshes.CreatePlane(1, 1, 1f, 1f, VFMeshes.VFPlane.Orientation.Vertical, VFMeshes.VFPlane.AnchorPoint.Center,false);
        screen_go.AddComponent<MeshRenderer>();

        screen_go.transform.parent = Display.transform;
        screen_go.transform.localPosition = Vector3.zero;
        screen_go.GetComponent<Renderer>().material = mat;
        screen_go.layer = VFConfig.RightOnlyLayer;
        screen_go.transform.localScale = Vector3.one;
        rgo = screen_go;
        screen_go.name = "DownScreen";
        uvs = screen_go.GetComponent<MeshFilter>().mesh.uv;

        for (int i = 0; i < uvs.Length; i++)
        {
            // v goes to 0.5..1, the other half of the texture, on the right-only layer.
            uvs[i].y = 0.5f + uvs[i].y / 2;
        }
        screen_go.GetComponent<MeshFilter>().mesh.uv = uvs;
    }
    /// <summary>
    /// Creates the Surround2D screen.
    /// </summary>
    /// <param name="Display">Display.</param>
    protected virtual void CreateSurround2D(GameObject Display)
    {
        print("CreateSurround2D");
        // Each surround screen instantiates a new "Sphere" prefab, which needs a Renderer and a
        // MeshFilter.
        GameObject sphere = GameObject.Instantiate(Resources.Load<GameObject>("Sphere")) as GameObject;
        sphere.transform.parent = Display.transform;
        sphere.transform.localPosition = Vector3.zero;
        sphere.GetComponent<Renderer>().material = mat;
        sphere.layer = ScreenLayer;
        sphere.transform.localScale = Vector3.one;

        lgo = rgo = sphere;
        sphere.name = "2DScreen";
    }
    /// <summary>
    /// Creates the SurroundLR3D display 
    /// </summary>
    /// <param name="Display">Display.</param>
    protected virtual void CreateSurroundLR3D(GameObject Display)
    {
        #region left screen
        GameObject Lsphere = GameObject.Instantiate(Resources.Load<GameObject>("Sphere")) as GameObject;
        Lsphere.transform.parent = Display.transform;
        Lsphere.transform.localPosition = Vector3.zero;
        Lsphere.GetComponent<Renderer>().material = mat;
        Lsphere.layer = VFConfig.LeftOnlyLayer;
        Lsphere.transform.localScale = Vector3.one;
        Lsphere.name = "LeftScreen";
        lgo = Lsphere;
        // Reading MeshFilter.mesh gives this sphere its own copy of the mesh, so editing its UVs
        // leaves the prefab and the other sphere unchanged.
        Vector2[] uvs = Lsphere.GetComponent<MeshFilter>().mesh.uv;

        for (int i = 0; i < uvs.Length; i++)
        {
            // u is halved as in the plane version; for example, a vertex at u=0.8 samples 0.4.
            uvs[i].x *= 1/2f;
        }
        Lsphere.GetComponent<MeshFilter>().mesh.uv = uvs;
        #endregion
        #region RightScreen
        GameObject Rsphere = GameObject.Instantiate(Resources.Load<GameObject>("Sphere")) as GameObject;
        Rsphere.transform.parent = Display.transform;
        Rsphere.transform.localPosition = Vector3.zero;
        Rsphere.GetComponent<Renderer>().material = mat;
        Rsphere.layer = VFConfig.RightOnlyLayer;
        Rsphere.transform.localScale = Vector3.one;
        Rsphere.name = "RightScreen";
        rgo = Rsphere;
        uvs = Rsphere.GetComponent<MeshFilter>().mesh.uv;

        for (int i = 0; i < uvs.Length; i++)
        {
            // A vertex at u=0.8 maps to 0.9, inside the right half.
            uvs[i].x = 0.5f * uvs[i].x + 0.5f;
        }
        Rsphere.GetComponent<MeshFilter>().mesh.uv = uvs;
        #endregion
    }
    /// <summary>
    /// Creates the SurroundUD3D display 
    /// </summary>
    /// <param name="Display">Display.</param>
    protected virtual void CreateSurroundUD2D(GameObject Display)
    {
        #region left screen
        // Called by Switch for SurroundUD3D; like Create3DUDScreen, it splits the frame along v
        // and puts the first sphere on the left-only layer.
        GameObject Lsphere = GameObject.Instantiate(Resources.Load<GameObject>("Sphere")) as GameObject;
        Lsphere.transform.parent = Display.transform;
        Lsphere.transform.localPosition = Vector3.zero;
        Lsphere.GetComponent<Renderer>().material = mat;
        Lsphere.layer = VFConfig.LeftOnlyLayer;
        Lsphere.transform.localScale = Vector3.one;
        Lsphere.name = "UpScreen";
        lgo = Lsphere;
        Vector2[] uvs = Lsphere.GetComponent<MeshFilter>().mesh.uv;

        for (int i = 0; i < uvs.Length; i++)
        {
            uvs[i].y *= 1 / 2f;
        }
        Lsphere.GetComponent<MeshFilter>().mesh.uv = uvs;
        #endregion
        #region RightScreen
        GameObject Rsphere = GameObject.Instantiate(Resources.Load<GameObject>("Sphere")) as GameObject;
        Rsphere.transform.parent = Display.transform;
        Rsphere.transform.localPosition = Vector3.zero;
        Rsphere.GetComponent<Renderer>().material = mat;
        Rsphere.layer = VFConfig.RightOnlyLayer;
        Rsphere.transform.localScale = Vector3.one;
        Rsphere.name = "DownScreen";
        rgo = Rsphere;
        uvs = Rsphere.GetComponent<MeshFilter>().mesh.uv;

        for (int i = 0; i < uvs.Length; i++)
        {
            // A vertex at v=0.2 maps to 0.6, inside the upper half of UV space.
            uvs[i].y = 0.5f  + 0.5f * uvs[i].y;
        }
        Rsphere.GetComponent<MeshFilter>().mesh.uv = uvs;
        #endregion
    }

    /// <summary>
    /// Switchs the Left and Right screen.
    /// </summary>
    public void SwitchLR()
    {
        // Plane2D and Surround2D use one object for both eyes and None has no screen, so only
        // stereo types go on to the swap.
        if (current_screen == ScreenType.Plane2D || current_screen == ScreenType.None || current_screen == ScreenType.Surround2D)
        {
            return;
        }
        if (lgo && rgo)
        {
            // Exchanging the two layers swaps which half of the frame each layer shows; calling
            // this again restores the original.
            int lyr = lgo.layer;
            lgo.layer = rgo.layer;
            rgo.layer = lyr;
        }
    }

    /// <summary>
    /// Switch the specified type.
    /// </summary>
    /// <param name="type">Type.</param>
    public virtual void Switch(ScreenType type)
    {
        print("Switch ScreenType:" + type);
        // DestroyImmediate removes the old Display and its screens within this call rather than at
        // frame end, so old and new screens never exist at the same time.
        if(DisplayGO)
            GameObject.DestroyImmediate(DisplayGO);
        DisplayGO = CreateChildren(gameObject, "Display");
        current_screen = type;
        // CylinderFlat360, SurroundFB3D, SurroundFB and None match no case, so Display stays empty
        // and lgo and rgo are not reassigned.
        switch (type)
        {
            case VFMovieScreen.ScreenType.Plane2D:
                Create2DScreen(DisplayGO.gameObject);
            break;
            case VFMovieScreen.ScreenType.PlaneLR3D:
                Create3DLRScreen(DisplayGO.gameObject);
            break;
            case VFMovieScreen.ScreenType.PlaneUD3D:
                Create3DUDScreen(DisplayGO.gameObject);
            break;
            case VFMovieScreen.ScreenType.Surround2D:
                CreateSurround2D(DisplayGO.gameObject);
            break;
            case VFMovieScreen.ScreenType.SurroundLR3D:
                CreateSurroundLR3D(DisplayGO.gameObject);
            break;
            case VFMovieScreen.ScreenType.SurroundUD3D:
                CreateSurroundUD2D(DisplayGO.gameObject);
            break;
        }
        // The aspect scale that Resize put on this object goes too, so a surround screen is not
        // stretched. The callers resize plane types again after Switch.
        transform.localScale = Vector3.one;
        DisplayGO.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Resize the specified width and height.
    /// </summary>
    /// <param name="width">Width.</param>
    /// <param name="height">Height.</param>
    public void  Resize(int width,int height)
    {
        // Only None and the three plane types get scaled, and a zero width or height is ignored
        // before the division below.
        if (width == 0 || height == 0 || current_screen > VFMovieScreen.ScreenType.PlaneUD3D)
        {
            return;
        }
        current_aspect = (float)width / (float)height;
        // Width scales to scale_factor and height to scale_factor / aspect; for example, 1920x1080
        // with a factor of 6 gives an aspect of 1.778 and a scale of (6, 3.375, 1).
        transform.localScale = new Vector3(scale_factor, scale_factor / current_aspect, 1);
        
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
      
		
    }
}
