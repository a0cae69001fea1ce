/*
 * Renders unit cards one by one into a panel and saves a fixed screen rectangle of each as a PNG
 * file. CreateVehicles, CreateInfantry and CreateSW start coroutines that walk the
 * ScenarioLoader's prefab lists, instantiate a card prefab, initialise it with the unit and parent
 * it to Player_Panel_Vehicle. Each coroutine then waits on a capture coroutine that reads pixels
 * at the end of the frame and writes the file. A card is hidden after its capture but kept in
 * aScrollContentToggle until Clear destroys it. The file path is built from nationality, unit
 * category and unit name or key, with bTest choosing between two fixed absolute base folders.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static myFunctions.Functions;

public class PanelMakePicture : MonoBehaviour
{
    /// <summary>
    /// Every card created by the capture runs; Clear destroys them and empties the list.
    /// </summary>
    private List<UnitScrollContentToggle> aScrollContentToggle = new List<UnitScrollContentToggle>(); 

    public WorldScenarioEdit WorldScenarioEdit;
   
    /// <summary>
    /// Selects the test base folder in all three path builders; false writes into the sprite
    /// folder.
    /// </summary>
    private bool bTest = false;
    
    /// <summary>
    /// Parent for every card, including the infantry and small-weapon cards.
    /// </summary>
    public RectTransform Player_Panel_Vehicle;
    public UnitScrollContentToggle VehicleScrollContentTogglePrefab;
    public UnitScrollContentToggle InfantryScrollContentTogglePrefab;
    public UnitScrollContentToggle SmallWeaponScrollContentTogglePrefab;

    public void ButtonClose()
    {
        // Cards are destroyed before the panel is deactivated, so a reopened panel starts empty.
        Clear();
        this.gameObject.SetActive(false);
    }

    public void CreateVehicles()
    {
        // The coroutine runs on this MonoBehaviour, so deactivating the panel mid-run stops it.
        StartCoroutine(SaveVehiclePictures());
     }

    public void CreateInfantry()
    {
        StartCoroutine(SaveInfantryPictures());
    }

    public void CreateSW()
    {
        StartCoroutine(SaveSmallWeaponsPictures());
    }
    
    public void Clear()
    {
        // Each card is deactivated and destroyed at once rather than at frame end; the list is
        // cleared afterwards so it holds no destroyed objects.
        foreach(UnitScrollContentToggle u in aScrollContentToggle)
        {
            GameObject g = u.gameObject;
            g.SetActive(false);
            DestroyImmediate(g);
        }
        aScrollContentToggle.Clear();
    }
    
    /// <summary>
    /// Builds base folder, nationality, category subfolder and prefab name; for example, a German
    /// Tank prefab named P gives German\Tanks\P.png under the base folder. A unit type not in the
    /// switch adds no subfolder.
    /// </summary>
    private string sGetPathVehicle(VehicleValuesInput vi, pTank p)
    {
        string sPath = "";
        if (bTest)
            sPath = @"C:\Unity\_SecondFront\Assets\StreamingAssets\Test\"+vi.Nationality.ToString()+ @"\";
        else
            sPath = @"C:\Unity\_SecondFront\Assets\Sprites\_Cards\" + vi.Nationality.ToString() + @"\";

        switch (vi.UnitType)
        {
            case Types.UnitType.ArmoredCar:
                sPath += @"Armored_Cars";
                break;
            case Types.UnitType.AssaultGun:
                sPath += @"Assault_Guns";
                break;
            case Types.UnitType.Gun:
                sPath += @"Guns";
                break;
            case Types.UnitType.Tank:
                sPath += @"Tanks";
                break;
            case Types.UnitType.Truck:
                sPath += @"Trucks";
                break;

            case Types.UnitType.HalfTrack:
                sPath += @"Halftracks";
                break;

            case Types.UnitType.LandingCraft:
                sPath += @"LandingCraft";
                break;
        }
        // Uses the source prefab's name rather than the clone's, so the file name carries no
        // (Clone) suffix.
        return sPath + @"\" + p.name + ".png";
    }



    public IEnumerator SaveVehiclePictures()
    {
        foreach (pTank p in this.WorldScenarioEdit.ScenarioLoader.aTankPrefabs)
        {            
            // Real-time waits ignore Time.timeScale, so the pacing holds even while the game is
            // paused.
            yield return new WaitForSecondsRealtime(0.12f);

            VehicleValuesInput vi = p.gameObject.GetComponent<VehicleValuesInput>();
            // Units of military type MTR get no picture.
            if (vi.militaryType == Types.MilitaryType.MTR) continue;

         

            // The unit itself is instantiated, and the card is initialised with this copy.
            pTank t = Instantiate(p);
            if (t != null)
            {
                UnitScrollContentToggle airScrollContentToggle = Instantiate(VehicleScrollContentTogglePrefab);
                airScrollContentToggle.Init(t);
                // Passing false keeps the card's local layout values instead of preserving its
                // world position when it is reparented.
                airScrollContentToggle.transform.SetParent(this.Player_Panel_Vehicle, false);      
                aScrollContentToggle.Add(airScrollContentToggle);

                // Yielding on the nested coroutine makes the loop wait until the file is written
                // before the card is hidden and the next one begins.
                yield return StartCoroutine(captureScreenshotVehicle(sGetPathVehicle(vi,p)));

                // Hiding the card keeps it out of the next capture; the object stays in the list
                // until Clear.
                airScrollContentToggle.gameObject.SetActive(false);
                yield return new WaitForSecondsRealtime(0.12f);
            }
        }
    }

    /// <summary>
    /// Infantry files go to an Infantry subfolder and are named by sKey; for example, an American
    /// unit with key K gives American\Infantry\K.png.
    /// </summary>
    private string sGetPathInfantry(Types.Nationality nat, pInfantry EditInfantry)
    {
        string sPath = "";
        if (bTest)
            sPath = @"C:\Unity\_SecondFront\Assets\StreamingAssets\Test\"+nat.ToString()+ @"\Infantry";
        else
            sPath = @"C:\Unity\_SecondFront\Assets\Sprites\_Cards\" + nat.ToString() + @"\Infantry";

        return sPath + @"\" + EditInfantry.sKey + ".png";
    }

    /// <summary>
    /// Walks the American, German and Russian lists in turn; each loop skips a missing
    /// prefab.
    /// </summary>
    public IEnumerator SaveInfantryPictures()
    {
        foreach (InfantryValuesInput inf in this.WorldScenarioEdit.ScenarioLoader.aAmericanInfantryValuesInput)
        {
            yield return new WaitForSecondsRealtime(0.12f);

            // The card is created before the prefab lookup; only a found prefab leads to Init and
            // capture.
            UnitScrollContentToggle uct = Instantiate(InfantryScrollContentTogglePrefab);
            pInfantry pi = WorldScenarioEdit.ScenarioLoader.GetInfantryPrefab(inf, Types.Nationality.American);
            if (pi != null)
            {                
                uct.Init(pi, inf);
                aScrollContentToggle.Add(uct);
                uct.transform.SetParent(this.Player_Panel_Vehicle, false);
                // Every infantry card is placed at the same local offset inside the parent.
                uct.transform.localPosition = new Vector2(50,50);

                // The folder uses the prefab's own Nationality rather than the nation of the list
                // being walked.
                yield return StartCoroutine(captureScreenshotInfantry(sGetPathInfantry(pi.Nationality, pi)));

                uct.gameObject.SetActive(false);
                yield return new WaitForSecondsRealtime(0.12f);
            }
        }
        foreach (InfantryValuesInput inf in this.WorldScenarioEdit.ScenarioLoader.aGermanInfantryValuesInput)
        {
            yield return new WaitForSecondsRealtime(0.12f);

            UnitScrollContentToggle uct = Instantiate(InfantryScrollContentTogglePrefab);
            pInfantry pi = WorldScenarioEdit.ScenarioLoader.GetInfantryPrefab(inf, Types.Nationality.German);
            // A missing prefab skips to the next entry, which the American loop handles with an
            // if-block instead.
            if (pi == null) continue;
            uct.Init(pi, inf);
            aScrollContentToggle.Add(uct);
            uct.transform.SetParent(this.Player_Panel_Vehicle, false);
            uct.transform.localPosition = new Vector2(50, 50);

            yield return StartCoroutine(captureScreenshotInfantry(sGetPathInfantry(pi.Nationality, pi)));

            uct.gameObject.SetActive(false);
            yield return new WaitForSecondsRealtime(0.12f);
        }
        foreach (InfantryValuesInput inf in this.WorldScenarioEdit.ScenarioLoader.aRussianInfantryValuesInput)
        {
            yield return new WaitForSecondsRealtime(0.12f);

            UnitScrollContentToggle uct = Instantiate(InfantryScrollContentTogglePrefab);
            pInfantry pi = WorldScenarioEdit.ScenarioLoader.GetInfantryPrefab(inf, Types.Nationality.Russian);
            // Same skip on a missing prefab as in the German loop.
            if (pi == null) continue;
            uct.Init(pi, inf);
            aScrollContentToggle.Add(uct);
            uct.transform.SetParent(this.Player_Panel_Vehicle, false);
            uct.transform.localPosition = new Vector2(50, 50);

            yield return StartCoroutine(captureScreenshotInfantry(sGetPathInfantry(pi.Nationality, pi)));

            uct.gameObject.SetActive(false);
            yield return new WaitForSecondsRealtime(0.12f);
        }
    }

    /// <summary>
    /// Small-weapon files go to an SW subfolder and are named by sKey.
    /// </summary>
    private string sGetPathSmallWeapon(Types.Nationality nat, pSmallWeapon EditSmallWeapon)
    {
        string sPath = "";
        if (bTest)
            sPath = @"C:\Unity\_SecondFront\Assets\StreamingAssets\Test\"+nat.ToString()+ @"\SW";
        else
            sPath = @"C:\Unity\_SecondFront\Assets\Sprites\_Cards\" + nat.ToString() + @"\SW";

        return sPath + @"\" + EditSmallWeapon.sKey+ ".png";
    }

    public IEnumerator SaveSmallWeaponsPictures()
    {
        foreach (SmallWeaponValuesInput sw in this.WorldScenarioEdit.ScenarioLoader.aAmericanSmallWeaponValuesInputPrefab)
        {
            yield return new WaitForSecondsRealtime(0.12f);

            UnitScrollContentToggle uct = Instantiate(SmallWeaponScrollContentTogglePrefab);
            // The lookup takes only the input; the nationality for the file comes from which list
            // is being walked.
            pSmallWeapon pi = WorldScenarioEdit.ScenarioLoader.GetSmallWeaponPrefab(sw);
            if (pi != null)
            {
                uct.Init(pi, sw);
                aScrollContentToggle.Add(uct);
                uct.transform.SetParent(this.Player_Panel_Vehicle, false);
                uct.transform.localPosition = new Vector2(50, 27);

                // The nationality for the path is passed explicitly per loop, unlike the infantry
                // run.
                yield return StartCoroutine(captureScreenshotSmallWeapon(sGetPathSmallWeapon(Types.Nationality.American, pi)));

                uct.gameObject.SetActive(false);
                yield return new WaitForSecondsRealtime(0.12f);
            }
        }
        // Same steps for the German list.
        foreach (SmallWeaponValuesInput sw in this.WorldScenarioEdit.ScenarioLoader.aGermanSmallWeaponValuesInputPrefab)
        {
            yield return new WaitForSecondsRealtime(0.12f);

            UnitScrollContentToggle uct = Instantiate(SmallWeaponScrollContentTogglePrefab);
            pSmallWeapon pi = WorldScenarioEdit.ScenarioLoader.GetSmallWeaponPrefab(sw);
            if (pi != null)
            {
                uct.Init(pi, sw);
                aScrollContentToggle.Add(uct);
                uct.transform.SetParent(this.Player_Panel_Vehicle, false);
                uct.transform.localPosition = new Vector2(50, 27);

                yield return StartCoroutine(captureScreenshotSmallWeapon(sGetPathSmallWeapon(Types.Nationality.German, pi)));

                uct.gameObject.SetActive(false);
                yield return new WaitForSecondsRealtime(0.12f);
            }
        }
        // Same steps for the Russian list.
        foreach (SmallWeaponValuesInput sw in this.WorldScenarioEdit.ScenarioLoader.aRussianSmallWeaponValuesInputPrefab)
        {
            yield return new WaitForSecondsRealtime(0.12f);

            UnitScrollContentToggle uct = Instantiate(SmallWeaponScrollContentTogglePrefab);
            pSmallWeapon pi = WorldScenarioEdit.ScenarioLoader.GetSmallWeaponPrefab(sw);
            if (pi != null)
            {
                uct.Init(pi, sw);
                aScrollContentToggle.Add(uct);
                uct.transform.SetParent(this.Player_Panel_Vehicle, false);
                uct.transform.localPosition = new Vector2(50, 27);

                yield return StartCoroutine(captureScreenshotSmallWeapon(sGetPathSmallWeapon(Types.Nationality.Russian, pi)));

                uct.gameObject.SetActive(false);
                yield return new WaitForSecondsRealtime(0.12f);
            }
        }
    }

    /// <summary>
    /// Captures a 240 by 100 region whose lower-left corner is at screen pixel (500, 500), so it
    /// covers x 500 to 739 and y 500 to 599; the card must be drawn over that area, or the PNG
    /// shows whatever else is there.
    /// </summary>
    private IEnumerator captureScreenshotVehicle(string sPath)
    {
        // wait for graphics to render
        yield return new WaitForEndOfFrame();

       int width = 240;
         int height = 100;
          int x = 500;
        int y = 500;

        // create a texture to pass to encoding
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);

        //Get pixels from the current screen starting at coordinates set above and set them to the texture
        texture.ReadPixels(new Rect(x, y, width, height), 0, 0);

        // finally Apply all previous SetPixel commands
        texture.Apply();

        // convert texture to PNG
        byte[] bytes = texture.EncodeToPNG();

        // WriteAllBytes overwrites an existing file and throws if the folder does not exist, which
        // ends the coroutine.
        System.IO.File.WriteAllBytes(sPath, bytes);
        
    }

    /// <summary>
    /// Same capture at 100 by 100 pixels from the same corner.
    /// </summary>
    private IEnumerator captureScreenshotInfantry(string sPath)
    {
        // wait for graphics to render
        yield return new WaitForEndOfFrame();

        int width = 100;
        int height = 100;
        int x = 500;
        int y = 500;

        // create a texture to pass to encoding
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);

        //Get pixels from the current screen starting at coordinates set above and set them to the texture
        texture.ReadPixels(new Rect(x, y, width, height), 0, 0);

        // finally Apply all previous SetPixel commands
        texture.Apply();

        // convert texture to PNG
        byte[] bytes = texture.EncodeToPNG();

        System.IO.File.WriteAllBytes(sPath, bytes);

    }

    /// <summary>
    /// Same capture at 100 by 54 pixels from the same corner.
    /// </summary>
    private IEnumerator captureScreenshotSmallWeapon(string sPath)
    {
        // wait for graphics to render
        yield return new WaitForEndOfFrame();

        int width = 100;
        int height = 54;
        int x = 500;
        int y = 500;

        // create a texture to pass to encoding
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);

        //Get pixels from the current screen starting at coordinates set above and set them to the texture
        texture.ReadPixels(new Rect(x, y, width, height), 0, 0);

        // finally Apply all previous SetPixel commands
        texture.Apply();

        // convert texture to PNG
        byte[] bytes = texture.EncodeToPNG();

        System.IO.File.WriteAllBytes(sPath, bytes);

    }

}
