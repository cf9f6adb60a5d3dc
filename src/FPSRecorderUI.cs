/*
 * Browses recorded frame-time files. Each subfolder of the recorder directory becomes a button,
 * and clicking one loads that folder's .data files into graph rows that show scene stats, a
 * preview image and a shader-drawn FPS curve. Folder and graph rows are pooled clones of template
 * objects, reused in order and hidden when there are more rows than data. RefreshFolders fills
 * graphGroups at the same index as the folder buttons, so FolderClick must be given an index from
 * that pass. The min and max controls write shared static bounds that every graph material reads
 * through UpdateMat.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FpsRecorderUI : MonoBehaviour {

    public Image graphImage;

    public Canvas canvas;

    public GameObject folderElementInstance;
    public GameObject graphElementInstance;

    List<FpsFolderElement> folderElements = new List<FpsFolderElement>();
    List<FpsGraphElement> graphElements = new List<FpsGraphElement>();

    /// <summary>
    /// One list of parsed recordings per folder, at the same index as its folder button.
    /// </summary>
    List<List<FpsGraph>> graphGroups = new List<List<FpsGraph>>();

    public Slider minSlider;
    public InputField minInput;
    public Slider maxSlider;
    public InputField maxInput;

    /// <summary>
    /// Number of samples drawn per graph, which is also the length of the float array handed to
    /// each material.
    /// </summary>
    static int ARRAY_SIZE = 256;
    /// <summary>
    /// These are static, so the bounds are shared by every instance of this UI. They are
    /// frames-per-second values, because the plotted samples are reciprocals of frame times.
    /// </summary>
    static float MIN_GRAPH_VALUE = 0f;
    static float MAX_GRAPH_VALUE = 70f;
    string arrayName = "GraphValues";

    void Start() {
        RefreshFolders();
    }

    void RefreshFolders() {
        graphGroups.Clear();
        // Folders keep the order the file system enumerates them in, and index i here lines up
        // with folderElements[i] and graphGroups[i].
        List<string> orderedGraphPaths = new List<string>(Directory.EnumerateDirectories(FPSCounter.RecorderDirectory));
        if (orderedGraphPaths.Count > folderElements.Count) {
            int missing = orderedGraphPaths.Count - folderElements.Count;
            for (int i = 0; i < missing; i++) {
                // Clones are parented next to the template so they appear in the same layout.
                GameObject element = Instantiate(folderElementInstance, folderElementInstance.transform.parent);
                folderElements.Add(new FpsFolderElement(element, folderElements.Count));
            }
        }
        for (int i = 0; i < folderElements.Count; i++) {
            if (i >= orderedGraphPaths.Count) {
                folderElements[i].gameObject.SetActive(false);
                continue;
            }
            FpsFolderElement ele = folderElements[i];
            // The label is the last path segment. ele is a copy whose index was fixed when it was
            // created, so the listener opens the group at that same position.
            folderElements[i].Setup(orderedGraphPaths[i].Split(Path.DirectorySeparatorChar).Last(), () => FolderClick(ele.index));
            graphGroups.Add(new List<FpsGraph>());
            // Every .data file in the folder is parsed right here, so a refresh reads each
            // recording in full.
            List<string> localGraphPaths = new List<string>(Directory.EnumerateFiles(orderedGraphPaths[i], "*.data"));
            for (int j = 0; j < localGraphPaths.Count; j++) {
                graphGroups[i].Add(new FpsGraph(localGraphPaths[j]));
            }
        }
    }

    void Update() {
    }

    public void FolderClick(int id) {
        List<FpsGraph> orderedGraphs = graphGroups[id];
        // Graph rows are created on demand and kept. For example, opening a 5-file folder after a
        // 3-file one clones 2 more rows, and reopening the 3-file folder hides rows 3 and 4.
        if (orderedGraphs.Count > graphElements.Count) {
            int missing = orderedGraphs.Count - graphElements.Count;
            for (int i = 0; i < missing; i++) {
                GameObject element = Instantiate(graphElementInstance, graphElementInstance.transform.parent);
                graphElements.Add(new FpsGraphElement(element));
            }
        }
        for (int i = 0; i < graphElements.Count; i++) {
            if (i >= orderedGraphs.Count) {
                graphElements[i].gameObject.SetActive(false);
                continue;
            }
            graphElements[i].Setup(orderedGraphs[i]);
        }
    }

    public void OnMinSliderChanged(float val) {
        MIN_GRAPH_VALUE = minSlider.value;
        minInput.text = minSlider.value.ToString();
        UpdateAllGraphs();
    }

    public void OnMinTextChanged(string val) {
        // Typed text is parsed as an integer, so bounds entered as text are whole numbers, while
        // the slider can supply fractions.
        MIN_GRAPH_VALUE = int.Parse(minInput.text);
        minSlider.value = MIN_GRAPH_VALUE;
        UpdateAllGraphs();
    }

    public void OnMaxSliderChanged(float val) {
        MAX_GRAPH_VALUE = maxSlider.value;
        maxInput.text = maxSlider.value.ToString();
        UpdateAllGraphs();
    }

    public void OnMaxTextChanged(string val) {
        MAX_GRAPH_VALUE = int.Parse(maxInput.text);
        maxSlider.value = MAX_GRAPH_VALUE;
        UpdateAllGraphs();
    }

    /// <summary>
    /// Only the bound uniforms are refreshed; the sample arrays set in Setup stay as they are.
    /// </summary>
    void UpdateAllGraphs() {
        for (int i = 0; i < graphElements.Count; i++) {
            graphElements[i].UpdateMat();
        }
    }

    /// <summary>
    /// Handles to one pooled graph row. The struct's fields are references, so the copy stored in
    /// the list still acts on the same UI objects and material.
    /// </summary>
    struct FpsGraphElement {
        public GameObject gameObject;

        public Text textLeftCol;
        public Text textRightCol;

        public RawImage preview;
        public Image graphImage;
        public Material mat;

        public FpsGraphElement(GameObject g) {
            this.gameObject = g;
            this.textLeftCol = gameObject.transform.Find("TextLeftCol").GetComponent<Text>();
            this.textRightCol = gameObject.transform.Find("TextRightCol").GetComponent<Text>();
            this.preview = gameObject.transform.Find("Preview").GetComponent<RawImage>();
            this.graphImage = gameObject.transform.Find("Graph").GetComponent<Image>();
            // Cloning the material gives each row its own uniforms, so one row's GraphValues array
            // doesn't overwrite another's.
            this.mat = this.graphImage.material = new Material(this.graphImage.material);
        }

        public void Setup(FpsGraph graph) {
            textLeftCol.text = "Scene: \nSeconds: \nAverage: \nMedian: \nMinimum: \nMaximum: \n";
            textRightCol.text = graph.sceneName + "\n" + graph.totalFrameTime.ToString("0.00") + "\n" + graph.averageFrameTime.ToString("0.00") + "\n" + graph.median.ToString("0.00") + "\n" + graph.minFrameTime.ToString("0.00") + "\n" + graph.maxFrameTime.ToString("0.00");
            preview.texture = graph.previewTexture;
            gameObject.SetActive(true);

            // Resamples the recording into 256 points evenly spaced in elapsed time. With 10 s
            // recorded, the step is 10 / 258 ≈ 0.039 s: sample 0 lands on the first frame and
            // sample 255 at about 9.88 s.
            float[] vals = new float[ARRAY_SIZE];
            float sampleCount = ARRAY_SIZE;
            float spaceBetween = graph.totalFrameTime / (sampleCount + 2);
            for (int i = 0; i < vals.Length; i++) {
                float val = i * spaceBetween;
                float total = 0;
                // Walks the running sum of frame times until it reaches the sample's time, then
                // stores that frame's rate as 1 / frame time. A sample with no such frame keeps 0.
                for (int j = 0; j < graph.frameTimes.Length; j++) {
                    total += graph.frameTimes[j];
                    if (total >= val) {
                        vals[i] = 1 / graph.frameTimes[j];
                        break;
                    }
                }
            }

            // The graph rect's aspect ratio goes to the shader as uvRatio.
            Vector2 bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(graphImage.gameObject.GetComponent<RectTransform>()).size;

            UpdateMat();
            mat.SetFloat("uvRatio", bounds.x / bounds.y);
            // The shader is given the last valid index, 255, rather than the count.
            mat.SetFloat("GraphValues_Length", sampleCount - 1);
            mat.SetFloatArray("GraphValues", vals);
        }

        public void UpdateMat() {
            mat.SetFloat("graphMin", MIN_GRAPH_VALUE);
            mat.SetFloat("graphMax", MAX_GRAPH_VALUE);
        }
    }

    /// <summary>
    /// Pooled folder button. index is its fixed position in the pool and in graphGroups.
    /// </summary>
    struct FpsFolderElement {
        public GameObject gameObject;
        public Text text;
        public Button button;

        public int index;

        public FpsFolderElement(GameObject g, int index) {
            this.gameObject = g;
            this.text = g.GetComponent<Text>();
            this.button = g.GetComponent<Button>();
            this.index = index;
        }

        public void Setup(string folderName, UnityEngine.Events.UnityAction action) {
            text.text = folderName;
            // Old listeners are removed so a reused button opens only its current folder.
            this.button.onClick.RemoveAllListeners();
            this.button.onClick.AddListener(action);
            gameObject.SetActive(true);
        }
    }
}

/// <summary>
/// Parsed contents and summary stats of one recording file.
/// </summary>
public struct FpsGraph {
    public string sceneName;
    public float sceneStartTime;
    public float saveTime;

    public float[] frameTimes;
    public Texture2D previewTexture;

    public float totalFrameTime;
    public float minFrameTime;
    public float maxFrameTime;
    public float averageFrameTime;
    public float median;

    public FpsGraph(string file) {
        sceneName = "";
        sceneStartTime = 0;
        saveTime = 0;
        frameTimes = null;
        previewTexture = new Texture2D(0, 0);
        previewTexture.name = "FpsRecorderUI_Texture";

        totalFrameTime = 0;
        // Starting at the extremes lets the first frame replace both. They hold frames per second
        // (1 / frame time), so minFrameTime is the slowest rate and maxFrameTime the fastest.
        minFrameTime = float.MaxValue;
        maxFrameTime = float.MinValue;
        averageFrameTime = 0;
        median = 0;
        try {
            // Fields are read in this order: an int32 byte count and that many bytes of encoded
            // image, a length-prefixed scene name string, two floats for scene start and save
            // time, an int32 frame count, then one float per frame.
            using (BinaryReader reader = new BinaryReader(File.OpenRead(file))) {
                int imageBytes = reader.ReadInt32();
                ImageConversion.LoadImage(previewTexture, reader.ReadBytes(imageBytes), false);
                sceneName = reader.ReadString();
                sceneStartTime = reader.ReadSingle();
                saveTime = reader.ReadSingle();

                int frameCount = reader.ReadInt32();
                frameTimes = new float[frameCount];
                for (int i = 0; i < frameCount; i++) {
                    frameTimes[i] = reader.ReadSingle();
                    totalFrameTime += frameTimes[i];
                    maxFrameTime = Mathf.Max(maxFrameTime, 1 / frameTimes[i]);
                    minFrameTime = Mathf.Min(minFrameTime, 1 / frameTimes[i]);
                }
                // Sorting ascending and taking index Count / 2 picks the middle frame time for odd
                // counts (5 frames → index 2) and the upper of the two middle ones for even counts
                // (4 frames → index 2). Its reciprocal is the median rate.
                List<float> tempList = new List<float>(frameTimes);
                tempList.Sort((x, y) => x.CompareTo(y));
                median = 1 / tempList[tempList.Count / 2];
                // 120 frames over 2 s gives 1 / (2 / 120) = 60 frames per second.
                averageFrameTime = 1 / (totalFrameTime / frameCount);
            }
        }
        catch (Exception e) {
            // On any read error, values read so far stay, and a missing frameTimes becomes an
            // empty array so Setup's loops still run.
            Debug.LogError("Couldn't load fps graph: " + e.Message + "\n" + e.StackTrace);
            if (frameTimes == null) {
                frameTimes = new float[0];
            }
        }
    }
}
