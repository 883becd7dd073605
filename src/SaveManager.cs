/*
 * Exports the assessment's results. Numeric velocities and comparisons go into a communication
 * module as result parameters, and the analysis and statokinesigram panels are rendered offscreen
 * and written as PNG files. Start registers one module, and every export writes to
 * CommunicationModules[0], so exports rely on Start having run. Images go to GP_Images_Path when a
 * gp.lock file sits beside the data folder, with their file names also recorded as results.
 * Otherwise they go to a folder under the user's Pictures.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SaveManager : MonoBehaviour
{
    /// <summary>
    /// Built from the current user name under the LocalLow application data folder.
    /// </summary>
    private readonly string GP_Images_Path = "C:/Users/" + System.Environment.UserName + "/AppData/LocalLow/Solvira/GPData/Images/";
    private readonly string userSavesDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + "/Solvira/Images Unilateral Stance/";
    public static SaveManager instance;
    public RenderTexture AnalysisScreenshotRenderTexture;
    public Camera AnalysisScreenshotCamera;
    public Canvas AnalysisScreenshotCanvas;
    public GameObject AnalysisContainer;
    public GameObject StatokinesigramContainer;

    [SerializeField] [Header("Communication Manager Handler - Output")] 
    public CommunicationManagerHandler communicationManagerOutput;

    private string ImagePrefixe;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    private void Start()
    {
        var unilateralStanceCommunicationModule = new CommunicationModule("Unilateral Stance", null);
        communicationManagerOutput.AddCommunicationModule(unilateralStanceCommunicationModule);
    }

    public void ExportData()
    {
        // Per-trial velocities are added first, then the six summary results.
        AddVelocitiesToHandler();
        AddAnalysisToHandler();
    }

    public void ExportImages()
    {
        StartCoroutine(ExportAnalysisToPNG());
    }

    private void AddVelocitiesToHandler()
    {
        for (int c = 0; c < SequenceManager.ConditionNumber; c++)
        {
            for (int t = 0; t < Variables.instance.TrialNumber; t++)
            {
                // Names are one-based for display, while c and t stay zero-based for
                // GetTrialVelocity.
                string nick_en = "Velocity condition " + (c + 1) + " trial " + (t + 1);
                string nick_fr = "Vélocité condition " + (c + 1) + " essai " + (t + 1);
                // Formatted with one decimal, e.g. 3.456 becomes "3.5".
                AddResultToHandler(communicationManagerOutput.CommunicationModules[0], nick_fr, nick_en, DataOutputManager.instance.GetTrialVelocity(c, t).ToString("F1"), "°/s", true);
            }
        }
    }

    private void AddAnalysisToHandler()
    {
        AddResultToHandler(communicationManagerOutput.CommunicationModules[0], "Moyenne pied gauche, yeux ouverts", "Mean left feet, eyes opened", DataOutputManager.instance.GetMeanVelocity(false, true).ToString("F1"), "°/s", true);
        AddResultToHandler(communicationManagerOutput.CommunicationModules[0], "Moyenne pied droit, yeux ouverts", "Mean right feet, eyes opened", DataOutputManager.instance.GetMeanVelocity(true, true).ToString("F1"), "°/s", true);
        AddResultToHandler(communicationManagerOutput.CommunicationModules[0], "Moyenne pied gauche, yeux fermés", "Mean left feet, eyes closed", DataOutputManager.instance.GetMeanVelocity(false, false).ToString("F1"), "°/s", true);
        AddResultToHandler(communicationManagerOutput.CommunicationModules[0], "Moyenne pied droit, yeux fermés", "Mean right feet, eyes closed", DataOutputManager.instance.GetMeanVelocity(true, false).ToString("F1"), "°/s", true);
        // Percentage from GetFeetDifference, right relative to left.
        AddResultToHandler(communicationManagerOutput.CommunicationModules[0], "% différence, yeux ouverts", "% difference, eyes opened", DataOutputManager.instance.GetFeetDifference(true).ToString("F1"), "%", true);
        AddResultToHandler(communicationManagerOutput.CommunicationModules[0], "% différence, yeux fermés", "% difference, eyes closed", DataOutputManager.instance.GetFeetDifference(false).ToString("F1"), "%", true);
    }

    System.Collections.IEnumerator ExportAnalysisToPNG()
    {
        ClearScreenshotCanvasChild();
        // A fresh copy of the panel is shown on the screenshot canvas; waiting for the end of the
        // frame lets the screenshot camera render it into AnalysisScreenshotRenderTexture before
        // it is read.
        Instantiate(AnalysisContainer.gameObject, AnalysisScreenshotCanvas.transform).SetActive(true);
        yield return new WaitForEndOfFrame();
        TextureToPNG(RenderTextureToTexture2D(AnalysisScreenshotRenderTexture), "Analysis", "Analyses");

        yield return new WaitForEndOfFrame();
        // Unity destroys objects after the current update but before rendering, so the analysis
        // copy is gone before the statokinesigram capture renders.
        ClearScreenshotCanvasChild();
        Instantiate(StatokinesigramContainer.gameObject, AnalysisScreenshotCanvas.transform).SetActive(true);
        yield return new WaitForEndOfFrame();
        TextureToPNG(RenderTextureToTexture2D(AnalysisScreenshotRenderTexture), "Statokinesigram", "Statokinesigramme");
    }

    Texture2D RenderTextureToTexture2D(RenderTexture renderTexture)
    {
        RenderTexture.active = renderTexture;
        // Always a 1024x1024 target; ReadPixels copies the active render texture's full size
        // starting at its lower-left corner.
        Texture2D texture = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        texture.Apply();
        return texture;
    }
    
    void ClearScreenshotCanvasChild()
    {
        foreach (Transform child in AnalysisScreenshotCanvas.transform)
        {
            Destroy(child.gameObject);
        }
    }

    void TextureToPNG(Texture2D texture, string nameEnglish, string nameFrench)
    {
        if (texture == null)
        {
            Debug.LogError("Trying to export an empty texture as PNG.");
            return;
        }

        // Timestamp to the minute, so both images of one export normally share this prefix and
        // differ only by name.
        ImagePrefixe = "Unilateral_Stance" + System.DateTime.Now.ToString("_yyyy-MM-dd-HH-mm_");

        // The lock file is looked for one folder above Application.dataPath.
        if (File.Exists(Application.dataPath + "/../gp.lock"))
        {
            //GP mode
            try
            {
                // A failed directory creation is only logged, and the write below is attempted
                // regardless.
                if (!Directory.Exists(GP_Images_Path))
                {
                    Directory.CreateDirectory(GP_Images_Path);
                }
            }
            catch (IOException e)
            {
                Debug.LogError(e.Message);
            }
            string fileName = ImagePrefixe + nameEnglish + ".png";
            // This branch always uses the English name in the file name.
            File.WriteAllBytes(GP_Images_Path + fileName, texture.EncodeToPNG());
            // The file name is recorded as a result with the visible flag false.
            AddResultToHandler(communicationManagerOutput.CommunicationModules[0], nameFrench, nameEnglish, fileName, "", false);

        }
        else
        {
            try
            {
                if (!Directory.Exists(userSavesDirectory))
                {
                    Directory.CreateDirectory(userSavesDirectory);
                }
            }
            catch (IOException e)
            {
                Debug.LogError("Could not save PNG image to the path " + userSavesDirectory);
                Debug.LogError(e.Message);
            }

            // The name follows the UI language: English when it is exactly "English", French for
            // any other.
            File.WriteAllBytes(userSavesDirectory + ImagePrefixe + (I2.Loc.LocalizationManager.CurrentLanguage == "English" ? nameEnglish : nameFrench) + ".png", texture.EncodeToPNG());
        }
        // Destroys the texture created by RenderTextureToTexture2D once it has been encoded, in
        // either branch.
        Destroy(texture);
    }

    void AddResultToHandler(CommunicationModule communicationModule, string nameFR, string nameEN, string result, string suffix, bool visible)
    {
        // The result string travels as the text of a new Text component on a new GameObject,
        // placed second in the list passed to the parameter.
        Text ResultText = new GameObject().AddComponent<Text>();
        ResultText.text = result;
        CommunicationParameter parameter = new CommunicationParameter(new DictionaryStringString(), ParameterStatusType.COMPUTABLE, ParameterUIComponentType.TEXT, "none", null, "", "", new List<Object>() { null, ResultText, null, null, null, null, null }, null, visible, AParameter.Type.RESULTPARAMETER, "", suffix, false, 100);
        parameter.Name["French"] = nameFR;
        parameter.Name["English"] = nameEN;
        // Stored under the parameter's own Id.
        communicationModule.Parameters[parameter.Id] = parameter;
    }
}
