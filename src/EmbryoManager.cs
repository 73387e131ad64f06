/*
 * Tracks embryos: game snapshots saved to their own files, each with a PlayerPrefs entry named
 * after its id that holds the star index it has reached. CreateEmbryo saves the snapshot and lists
 * the id, and SetEmbryoProgress records the star. GetLastEmbryoStatus checks the newest id against
 * its progress key, its save file and the abandoned ship at that star. ReviveLastEmbryo hands that
 * id to the player and reloads through the loading scene. KillEmbryo, DeleteLastEmbryo and
 * ResetAll remove ids, keys and files.
 */
using Assets.Code.Model.Configuration;
using UnityEngine;
using System.Collections.Generic;
using Assets.Code.Model.SolarSystem;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class EmbryoManager : MonoBehaviour
{
    public static EmbryoManager Instance;

    [Header("Gameplay")]
    public List<string> ListEmbyos;

    [Header("Debug")]
    public bool createEmbryoNow;

    private void Update()
    {
        // Debug switch that puts an Embryo technology item into the ship's first empty slot, if
        // there is one, and clears itself either way.
        if (createEmbryoNow)
        {
            EmptySlot emptySlot = GameplayManager.Instance.Player.SpaceShip.GetEmptySlot();
            if (emptySlot)
            {
                GameplayManager.Instance.Player.SpaceShip.CreateTechnologyItem(TechnologyType.Embryo, emptySlot.Index);
            }
            createEmbryoNow = false;
        }
    }

    private void OnEnable()
    {
        Instance = this;
    }

    public string CreateEmbryo()
    {
        Debug.Log("[Embryo] CreateEmbryo");
        // Save embryo on file
        string embryoId = System.IO.Path.GetRandomFileName();
        //Scrubbing
        embryoId = embryoId.Replace(".", "_") + ".ebr";

        // The id is both the save file name and the PlayerPrefs key: a random name of the form x.y
        // becomes x_y.ebr, and the .ebr suffix is what ResetAll matches on. The standard save is
        // written right after the snapshot.
        SaveManager.Instance.SaveGame(embryoId);
        SaveManager.Instance.SaveGame(SaveManager.STD_FILE_NAME);
        ListEmbyos.Add(embryoId);
        return embryoId;
    }

    public void SetEmbryoProgress(string embryoId, int system)
    {
        Debug.Log("[Embryo] SetEmbryoProgress for embryo " + embryoId + " in system " + system);
        // Progress is stored as an int, and GetEmbryoSysyemIdx also accepts a string value under
        // the same key.
        PlayerPrefs.SetInt(embryoId, system);
		SaveManager.Instance.SaveGame(SaveManager.STD_FILE_NAME);
    }

    public void ResetEmbryoProgress(string embryoId)
    {
        Debug.Log("[Embryo] ResetEmbryoProgress for embryo " + embryoId);
        PlayerPrefs.DeleteKey(embryoId);
    }

    public int GetEmbryoSysyemIdx (string embryoId)
    {
        // Tries the int first. A result of -1 means no int is stored, so the key is read as a
        // string and parsed; an absent key gives -1 again. A non-numeric string makes int.Parse
        // throw.
        int planetNumber = PlayerPrefs.GetInt(embryoId, -1);
        if (planetNumber == -1)
        {
            string planetString = PlayerPrefs.GetString(embryoId, "-1");
            planetNumber = int.Parse(planetString);
        }
        
        return planetNumber;
    }

    public void KillEmbryo (string embryoId)
    {
        Debug.Log("[Embryo] KillEmbryo " + embryoId);
        // Remove embryoId from Metadata
        if (ListEmbyos.Contains(embryoId))
        {
            // Ids not in the list are ignored, so their progress key and save file stay in place.
            ListEmbyos.Remove(embryoId);
            ResetEmbryoProgress (embryoId);
            SaveManager.Instance.DeleteSavedGame(embryoId);
        }
    }

    public void DeleteLastEmbryo()
    {
        Debug.Log("[Embryo] DeleteLastEmbryo");
        if (ListEmbyos.Count > 0)
        {
            string embryoId = ListEmbyos [ListEmbyos.Count-1];
            KillEmbryo (embryoId);
        }
    }

    public EmbryoResult GetLastEmbryoStatus()
    {
        Debug.Log("[Embryo] GetLastEmbryoStatus");

        // The checks run in this order: an empty list gives NoMore, no progress key gives
        // Unviabel, no save file gives Inconsistent, and no abandoned ship at the recorded star
        // gives Inconsistent. Otherwise the result is Viable.
        if (ListEmbyos.Count > 0)
        {
            string embryoId = ListEmbyos[ListEmbyos.Count - 1];
            
            if (PlayerPrefs.HasKey(embryoId))
            {
                int embryoSystem = PlayerPrefs.GetInt(embryoId);
                Debug.Log("[Embryo] Embryo star = " + embryoSystem);

                // Check embyro consistency (not a "Garbage file")
                if (SaveManager.Instance.ExistSaveFilePath(embryoId))
                {
                    Debug.Log("[Embryo] Embryo " + embryoId + " Viable");

                    // Extra check, check if we have a spaceship in the current system
                    List<Star> allStars = View.Instance.GalaxyView.Stars;
                    int indexCurrentStar = Instance.GetEmbryoSysyemIdx(embryoId);
                    Star embryoStar = allStars.Find(s => s.Index == indexCurrentStar);
                    AbandonnedSpaceShipInfo abandonnedSpaceShipInfo = embryoStar.GetSpatialObjectInfo<AbandonnedSpaceShipInfo>();
                    if (abandonnedSpaceShipInfo == null)
                    {
                        Debug.LogError("[Embryo] No spaceship in the last embryo position...");
                        return EmbryoResult.Inconsistent;
                    }
                    return EmbryoResult.Viable;
                }
                else
                {
                    Debug.LogError("[Embryo] Old embryo garbage, ignore...");
                    return EmbryoResult.Inconsistent;
                }
            }
            else
            {
                Debug.Log("[Embryo] Unviabel Embryos (same spaceship)");
                return EmbryoResult.Unviabel;
            }
        }
        Debug.Log("[Embryo] No more Embryos");
        return EmbryoResult.NoMore;
    }

    public void ReviveLastEmbryo()
    {
        // Needs a non-empty list. The id leaves the list, but its progress key and save file are
        // kept; only the id is passed to the player before the loading scene opens.
        string embryoId = ListEmbyos[ListEmbyos.Count-1];
        Debug.Log("[Embryo] ReviveLastEmbryo embryo " + embryoId);
        ListEmbyos.Remove(embryoId);

        GameplayManager.Instance.Player.EmbryoToRestaure = embryoId;

        Application.LoadLevel (Constant.LOADING_SCENE);
    }

    public static void ResetAll()
    {
        // liste ses fichiers
        Debug.Log("[Embryo] Deleting all embryos snapshots");
        // Static, so it works without a live instance: the file pass always runs, and the list
        // pass runs only when an instance exists.
        if (Directory.Exists(SaveManager.Instance.GetSavePath()))
        {
            string [] filePaths = Directory.GetFiles(SaveManager.Instance.GetSavePath());
            foreach (string file in filePaths)
            {
                // Matches ".ebr" anywhere in the path; the file name is the embryo id, the
                // PlayerPrefs key of its progress.
                if (file.Contains(".ebr"))
                {
                    File.Delete(file);
                    Debug.Log(" - removing " + file);
                    string embryoId = Path.GetFileName(file);
                    if (PlayerPrefs.HasKey(embryoId))
                    {
                        PlayerPrefs.DeleteKey(embryoId);
                    }
                }
            }
        }

        if (Instance != null)
        {
            Debug.Log("[Embryo] Deleting all pending embryos system data");
            // Also clears the progress keys of listed ids, including those whose snapshot file was
            // not found in the pass above.
            Instance.ListEmbyos.ForEach(delegate(string embryoId)
            {
                if (PlayerPrefs.HasKey(embryoId))
                {
                    Debug.Log(" - removing " + embryoId);
                    PlayerPrefs.DeleteKey(embryoId);
                }
            });

            // Clean ListEmbryos
            Instance.ListEmbyos.Clear();
        }
    }
}
