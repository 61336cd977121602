/*
 * Reads the build info asset and shows a version string built from its third line. With no asset
 * it hides its own GameObject, and it warns only in the editor.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class BuildNumberInfo : MonoBehaviour
{
    public Text BuildVersionText;
    public Text BuildDateText;

    void Start()
    {
        var asset = Assets.GetBuildInfo();
        if (asset == null)
        {

            if (Application.isEditor)
                Log.PrintWarning("There's no build infomation");

            gameObject.SetActive(false);
            return;
        }

        TextReader buildInfo = new StringReader(asset.text);
        buildInfo.ReadLine(); // Unity Build Version Code (useless)
        buildInfo.ReadLine(); // Date text.
        int build = int.Parse(buildInfo.ReadLine());
        buildInfo.Close();

        int baseVersionNumber = 284;
        // Builds at or below the base give 0. For example, build 300 shows "v 1.0.16".
        int calculatedBuildNumber = build > baseVersionNumber ? build - baseVersionNumber : 0;
        string textVersionNumber = string.Format("v 1.0.{0}", calculatedBuildNumber);

        BuildVersionText.text = textVersionNumber;
        gameObject.SetActive(true);
    }
}
