/*
 * Keeps a capped list of lost ships in PlayerPrefs, each tied to the star index where the run
 * ended. AddShipToCemetery filters by star and game-over cause, takes a snapshot of the ship's
 * type, resources and slot items, and saves. HasDerivingSpaceShip and GetDerivingSpaceShip look
 * entries up by star, and RemoveDerivingSpaceShip drops one. XMLEncode writes the whole list as
 * XML under the "Cemetery" key, and DecodeFromXML rebuilds it; LoadCemetery calls it from
 * OnEnable.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Code.Model.SolarSystem;
using System.Security.Cryptography;
using System.Text;

public class CemeteryManager : MonoBehaviour
{
    /// <summary>
    /// One cemetery entry: the star index it is keyed by and the ship snapshot stored for that
    /// star.
    /// </summary>
    public class UserDerivingSpaceShipInfo
    {
        public int starIndex;
        public AbandonnedSpaceShipInfo spaceShipInfo;
    }

    public static CemeteryManager Instance;

    [Header ("Game Design")]
    public int maxDerivingSpaceShips = 10;
    /// <summary>
    /// Runs ending at a star index below this are not recorded; with the default of 1, star 0 never
    /// gets an entry.
    /// </summary>
    public int minRecordStarIndex = 1;
    public bool saveOnGiveUp = true;
    public bool saveOnOutOfFuel = true;
    public bool saveOnOutOfOxygen = true;
    public bool saveOnOutOfHull = true;

    [Header ("Debug")]
    public bool dontPurge = true;
    public bool clean;

    private List<UserDerivingSpaceShipInfo> userDerivingShips;

    private void Update()
    {
        // Debug switch that wipes the saved cemetery once and clears itself. It does nothing if no
        // cemetery was ever saved. Saving the empty list writes the key back holding an empty
        // Cemetery node.
        if(clean)
        {
            clean = false;
            if(PlayerPrefs.HasKey("Cemetery"))
            {
                PlayerPrefs.DeleteKey("Cemetery");
                userDerivingShips = new List<UserDerivingSpaceShipInfo>();
                SaveCemetery();
            }
        }
    }

    private void OnEnable()
    {
        // LoadCemetery replaces the list, so any entries not yet saved are lost each time the
        // component is re-enabled.
        Instance = this;
        LoadCemetery();
    }

    public void AddShipToCemetery(SpaceShip currentShip, int starIndex)
    {
        if (starIndex < minRecordStarIndex)
        {
            return;            
        }

        // Game-over causes other than these four fall through the switch and are always recorded.
        switch(GameplayManager.Instance.Player.GameOver)
        {
            case GameOverType.GiveUp:
                if(!saveOnGiveUp)
                {
                    return;
                }
                break;
            case GameOverType.OutOfFuel:
                if(!saveOnOutOfFuel)
                {
                    return;
                }
                break;
            case GameOverType.OutOfOxygen:
                if(!saveOnOutOfOxygen)
                {
                    return;
                }
                break;
            case GameOverType.OutOfHull:
                if(!saveOnOutOfHull)
                {
                    return;
                }
                break;
        }

        // Any entry for the same star is removed first, so each call leaves at most one entry per
        // star, and the new one goes to the end of the list.
        RemoveDerivingSpaceShip(starIndex);

        UserDerivingSpaceShipInfo userDerivingInfo = new UserDerivingSpaceShipInfo();
        userDerivingInfo.starIndex = starIndex;
        userDerivingInfo.spaceShipInfo = new AbandonnedSpaceShipInfo();
        userDerivingInfo.spaceShipInfo.SpaceShipType = currentShip.Type;
        if (GameplayManager.Instance.Player.GameOver == GameOverType.GiveUp) // If we choosed to give up.
        {
            userDerivingInfo.spaceShipInfo.Fuel = GameplayManager.Instance.Player.Fuel;
            userDerivingInfo.spaceShipInfo.Oxygen = GameplayManager.Instance.Player.Oxygen;
            userDerivingInfo.spaceShipInfo.Hull = GameplayManager.Instance.Player.Hull;
        }
        else
        {
            // Keep only a value for the resource that made us losse. For the two other, one enough value.
            userDerivingInfo.spaceShipInfo.Fuel = GameplayManager.Instance.Player.GameOver == GameOverType.OutOfFuel ? 0 : 100;
            userDerivingInfo.spaceShipInfo.Oxygen = GameplayManager.Instance.Player.GameOver == GameOverType.OutOfOxygen ? 0 : 100;
            userDerivingInfo.spaceShipInfo.Hull = GameplayManager.Instance.Player.GameOver == GameOverType.OutOfHull ? 0 : 100;
        }
        userDerivingInfo.spaceShipInfo.ListSlotItem = currentShip.GetSlotItems();
        userDerivingInfo.spaceShipInfo.aliveEmbryoId = string.Empty;

        // Remove Embryo tech from tech list to avoid false positive crash
        SlotItem embryoItem = userDerivingInfo.spaceShipInfo.ListSlotItem.Find(s => s is TechnologyItem && (s as TechnologyItem).Technology.Type == TechnologyType.Embryo);
        if(embryoItem)
        {
            userDerivingInfo.spaceShipInfo.ListSlotItem.Remove(embryoItem);
        }

        // Entries are kept oldest first. With the default cap of 10, the eleventh addition removes
        // index 0, the earliest ship still stored.
        userDerivingShips.Add(userDerivingInfo);
        if(userDerivingShips.Count > maxDerivingSpaceShips)
        {
            userDerivingShips.RemoveAt(0);
        }
        SaveCemetery();
    }

	/// <summary>
	/// Reports a ship only when the CemeteryGates option is on. GetDerivingSpaceShip makes no such
	/// check and returns the first entry for the star, or null.
	/// </summary>
	public bool HasDerivingSpaceShip(int starIndex)
	{
		if (GameplayManager.Instance.Parameters.CemeteryGates)
		{
			foreach (UserDerivingSpaceShipInfo z in userDerivingShips)
			{
				if (z.starIndex == starIndex)
				{
					Debug.Log("System " + starIndex + " have an deriving SpaceShip !");
					return true;
				}
			}
		}
		
		return false;
	}

    public AbandonnedSpaceShipInfo GetDerivingSpaceShip(int starIndex)
    {
        foreach (UserDerivingSpaceShipInfo z in userDerivingShips)
        {
            if (z.starIndex == starIndex)
            {
                return z.spaceShipInfo;
            }
        }
        return null;
    }

    public void RemoveDerivingSpaceShip(int starIndex)
    {
        // Removes the first entry for the star and returns at once, so the loop never continues
        // over the changed list.
        foreach(UserDerivingSpaceShipInfo z in userDerivingShips)
        {
            if(z.starIndex == starIndex)
            {
                userDerivingShips.Remove(z);
                if (!dontPurge)
                {
                    SaveCemetery();
                }
                return;
            }
        }
    }

    public void LoadCemetery()
    {
        userDerivingShips = new List<UserDerivingSpaceShipInfo>();

        if(PlayerPrefs.HasKey("Cemetery"))
        {
            DecodeFromXML(PlayerPrefs.GetString("Cemetery"));
        }
    }

    private void SaveCemetery()
    {
        PlayerPrefs.SetString("Cemetery", XMLEncode());
    }

    /// <summary>
    /// Writes Cemetery &gt; DerivingItem (with a StarIdx attribute) &gt; SpaceShip, one
    /// DerivingItem per entry in list order. SaveManager writes the ship's fields and slot items.
    /// </summary>
    private string XMLEncode()
    {
        UXmlDocument xmlDoc = new UXmlDocument();
        UXmlNode storageNode = xmlDoc.AddChild("Cemetery");

        foreach (UserDerivingSpaceShipInfo z in userDerivingShips)
        {
            UXmlNode derivingItemNode = storageNode.AddChild("DerivingItem");
            derivingItemNode.SetAttribute("StarIdx", z.starIndex.ToString());

            UXmlNode spaceShipNode = derivingItemNode.AddChild("SpaceShip");

            SaveManager.SaveGameSpaceship(z.spaceShipInfo.Fuel, z.spaceShipInfo.Oxygen, z.spaceShipInfo.Hull, z.spaceShipInfo.SpaceShipType, false, false, true, z.spaceShipInfo.GetSlotItems(), null, spaceShipNode);
        }

        string xml = xmlDoc.SaveToString();

        return xml;
    }

    private void DecodeFromXML(string xml)
    {
        UXmlDocument xmlDoc = new UXmlDocument();
        xmlDoc.LoadFromString(xml);

        UXmlNode storageNode = xmlDoc.ChildByName("Cemetery");

        List<UXmlNode> derivingNodes = storageNode.Children();

        // Each child of Cemetery becomes one entry. int.Parse throws if StarIdx is not a number,
        // and the first child is read as the ship. File order is kept, so oldest-first capping
        // still holds after a reload.
        for (int i = 0; i < derivingNodes.Count; i++)
        {
            UXmlNode cur = derivingNodes[i];
            UserDerivingSpaceShipInfo userDerivingInfo = new UserDerivingSpaceShipInfo();
            userDerivingInfo.starIndex = int.Parse(cur.Attribute("StarIdx"));
            userDerivingInfo.spaceShipInfo = SaveManager.LoadAbandonnedSpaceShip(cur.Children()[0]);
            userDerivingShips.Add(userDerivingInfo);
        }
    }
}
