/*
 * Runs a clothing shop screen for one character. It binds to the Customizer picked by
 * ShopController.selectedPlayer and lets the player step through hat, jacket and pants materials.
 * For each slot it shows either a select button or a buy button with the price. Slot numbers are 0
 * for hats, 1 for jackets and 2 for pants, and the same number indexes the button arrays and the
 * Customizer's per-slot arrays. Ownership and the equipped choice live in the Customizer and are
 * written to PlayerPrefs on each change and on close, under the keys Customizer reads at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizationController : MonoBehaviour {

    /// <summary>
    /// One Customizer per character, indexed by the same number as ShopController.selectedPlayer.
    /// </summary>
    public Customizer[] playerCustomizers;

    /// <summary>
    /// Per slot, shown when the browsed material is owned; otherwise the matching itemBuyButtons
    /// entry is shown, and it needs a Text child for the price.
    /// </summary>
    public GameObject[] itemSelectButtons;
    public GameObject[] itemBuyButtons;

    private Customizer currentCustomizer;

    private int playerIndex;

    /// <summary>
    /// Rebinding on each enable lets the same screen edit whichever character is selected in the
    /// shop at that moment.
    /// </summary>
    void OnEnable()
    {
        playerIndex = ShopController.selectedPlayer;
        currentCustomizer = playerCustomizers[playerIndex];
        // Reloading rebuilds the Customizer's arrays, so browsing always restarts on the equipped
        // items.
        LoadPrefs();
    }

    /// <summary>
    /// Saving and then calling Play puts the equipped materials back on the model, dropping any
    /// unbought item that was only being previewed.
    /// </summary>
    void OnDisable()
    {
        SavePrefs();
        currentCustomizer.Play();
    }

    private void Update()
    {
    }

    /// <summary>
    /// Rebuilds the Customizer's selection and ownership arrays from PlayerPrefs in the same layout
    /// Customizer uses, then refreshes every slot's buttons. Missing keys read as 0, so a new
    /// player starts with item 0 equipped in every slot.
    /// </summary>
    void LoadPrefs()
    {
        currentCustomizer.itemSelectedNumbers = new int[currentCustomizer.itemMaterialIndexes.Length];
        currentCustomizer.itemMaterialNumbers = new int[currentCustomizer.itemMaterialIndexes.Length];

        for (int i = 0; i < currentCustomizer.itemMaterialNumbers.Length; i++)
        {
            currentCustomizer.itemSelectedNumbers[i] = PlayerPrefs.GetInt("player" + playerIndex + "_itemSelected" + i, 0);
        }

        for (int i = 0; i < currentCustomizer.itemMaterialNumbers.Length; i++)
        {
            currentCustomizer.itemMaterialNumbers[i] = currentCustomizer.itemSelectedNumbers[i];
        }

        currentCustomizer.boughtHats = new bool[currentCustomizer.hatMaterials.Length];
        currentCustomizer.boughtJackets = new bool[currentCustomizer.jacketMaterials.Length];
        currentCustomizer.boughtPants = new bool[currentCustomizer.pantsMaterials.Length];

        // Item 0 of each slot is owned without buying, so its flag is never read from PlayerPrefs
        // and the loops below start at 1.
        currentCustomizer.boughtHats[0] = true;
        currentCustomizer.boughtJackets[0] = true;
        currentCustomizer.boughtPants[0] = true;

        for (int i = 1; i < currentCustomizer.boughtHats.Length; i++)
        {
            // Keys take the form player{index}_item{slot}_bought{item}: player 1's third hat is
            // player1_item0_bought2. Only a stored 1 counts as owned.
            currentCustomizer.boughtHats[i] = PlayerPrefs.GetInt("player" + playerIndex + "_item0_bought" + i, 0) == 1;
        }

        for (int i = 1; i < currentCustomizer.boughtJackets.Length; i++)
        {
            currentCustomizer.boughtJackets[i] = PlayerPrefs.GetInt("player" + playerIndex + "_item1_bought" + i, 0) == 1;
        }

        for (int i = 1; i < currentCustomizer.boughtPants.Length; i++)
        {
            currentCustomizer.boughtPants[i] = PlayerPrefs.GetInt("player" + playerIndex + "_item2_bought" + i, 0) == 1;
        }

        for (int i = 0; i < itemSelectButtons.Length; i++)
        {
            CanSelect(i);
        }

    }

    /// <summary>
    /// Writes the equipped item of every slot and a 1 for each owned item. Unowned items are
    /// skipped rather than written as 0, so a stored flag stays set.
    /// </summary>
    void SavePrefs()
    {
        for (int i = 0; i < currentCustomizer.itemMaterialNumbers.Length; i++)
        {
            PlayerPrefs.SetInt("player" + playerIndex + "_itemSelected" + i, currentCustomizer.itemSelectedNumbers[i]);
        }

        for (int i = 0; i < currentCustomizer.boughtHats.Length; i++)
        {
            if (currentCustomizer.boughtHats[i])
                PlayerPrefs.SetInt("player" + playerIndex + "_item0_bought" + i, 1);
        }

        for (int i = 0; i < currentCustomizer.boughtJackets.Length; i++)
        {
            if (currentCustomizer.boughtJackets[i])
                PlayerPrefs.SetInt("player" + playerIndex + "_item1_bought" + i, 1);
        }

        for (int i = 0; i < currentCustomizer.boughtPants.Length; i++)
        {
            if (currentCustomizer.boughtPants[i])
                PlayerPrefs.SetInt("player" + playerIndex + "_item2_bought" + i, 1);
        }
    }

    /// <summary>
    /// Each slot wraps at its own number of materials.
    /// </summary>
    public void NextItem(int number)
    {
        // Moves only the browsed item; CanSelect decides whether it also becomes the equipped one.
        currentCustomizer.itemMaterialNumbers[number]++;
        // Example with 4 items: index 3 goes to 4, which is out of range, so it wraps to 0.
        if (currentCustomizer.itemMaterialNumbers[number] >= ItemCount(number))
        {
            currentCustomizer.itemMaterialNumbers[number] = 0;
        }

        CanSelect(number);
        currentCustomizer.UpdateItems();
    }

    public void PrevItem(int number)
    {
        // Stepping back from the first item wraps to the last: with 4 pants materials, 0 becomes
        // -1 and then 3.
        currentCustomizer.itemMaterialNumbers[number]--;
        if (currentCustomizer.itemMaterialNumbers[number] < 0)
        {
            currentCustomizer.itemMaterialNumbers[number] = ItemCount(number) - 1;
        }
        CanSelect(number);
        currentCustomizer.UpdateItems();
    }

    /// <summary>
    /// Number of materials in a slot; any number other than 0 or 1 counts as pants.
    /// </summary>
    int ItemCount(int number)
    {
        return number == 0 ? currentCustomizer.hatMaterials.Length : number == 1 ? currentCustomizer.jacketMaterials.Length : currentCustomizer.pantsMaterials.Length;
    }

    /// <summary>
    /// For an owned browsed item this equips it at once, so browsing onto an owned item selects it,
    /// and shows the select button. Otherwise it shows the buy button labelled with that item's
    /// price. It saves at the end, so every browse step is stored.
    /// </summary>
    void CanSelect(int number)
    {
        switch (number)
        {
            case 0:
                if (currentCustomizer.boughtHats[currentCustomizer.itemMaterialNumbers[number]])
                {
                    currentCustomizer.itemSelectedNumbers[number] = currentCustomizer.itemMaterialNumbers[number];
                    itemSelectButtons[number].SetActive(true);
                    itemBuyButtons[number].SetActive(false);
                }
                else
                {
                    itemSelectButtons[number].SetActive(false);
                    itemBuyButtons[number].SetActive(true);
                    itemBuyButtons[number].GetComponentInChildren<Text>().text = currentCustomizer.hatsPrices[currentCustomizer.itemMaterialNumbers[number]].ToString();
                }
                break;
            case 1:
                if (currentCustomizer.boughtJackets[currentCustomizer.itemMaterialNumbers[number]])
                {
                    currentCustomizer.itemSelectedNumbers[number] = currentCustomizer.itemMaterialNumbers[number];
                    itemSelectButtons[number].SetActive(true);
                    itemBuyButtons[number].SetActive(false);
                }
                else
                {
                    itemSelectButtons[number].SetActive(false);
                    itemBuyButtons[number].SetActive(true);
                    itemBuyButtons[number].GetComponentInChildren<Text>().text = currentCustomizer.jacketsPrices[currentCustomizer.itemMaterialNumbers[number]].ToString();
                }
                break;
            case 2:
                if (currentCustomizer.boughtPants[currentCustomizer.itemMaterialNumbers[number]])
                {
                    currentCustomizer.itemSelectedNumbers[number] = currentCustomizer.itemMaterialNumbers[number];
                    itemSelectButtons[number].SetActive(true);
                    itemBuyButtons[number].SetActive(false);
                }
                else
                {
                    itemSelectButtons[number].SetActive(false);
                    itemBuyButtons[number].SetActive(true);
                    itemBuyButtons[number].GetComponentInChildren<Text>().text = currentCustomizer.pantsPrices[currentCustomizer.itemMaterialNumbers[number]].ToString();
                }
                break;
            default:
                break;
        }

        SavePrefs();
    }

    /// <summary>
    /// Charges the browsed item's price through ShopController.Buy. Only when that returns true is
    /// the item marked owned and then equipped through CanSelect. A refused purchase leaves
    /// ownership and the equipped item unchanged.
    /// </summary>
    public void BuyItem(int itemNumber)
    {
        switch (itemNumber)
        {
            case 0:
                if (ShopController.Buy(currentCustomizer.hatsPrices[currentCustomizer.itemMaterialNumbers[itemNumber]]))
                {
                    currentCustomizer.boughtHats[currentCustomizer.itemMaterialNumbers[itemNumber]] = true;
                    CanSelect(itemNumber);
                }
                break;
            case 1:
                if (ShopController.Buy(currentCustomizer.jacketsPrices[currentCustomizer.itemMaterialNumbers[itemNumber]]))
                {
                    currentCustomizer.boughtJackets[currentCustomizer.itemMaterialNumbers[itemNumber]] = true;
                    CanSelect(itemNumber);
                }
                break;
            case 2:
                if (ShopController.Buy(currentCustomizer.pantsPrices[currentCustomizer.itemMaterialNumbers[itemNumber]]))
                {
                    currentCustomizer.boughtPants[currentCustomizer.itemMaterialNumbers[itemNumber]] = true;
                    CanSelect(itemNumber);
                }
                break;
            default:
                break;
        }

        // Refreshes every slot whether or not the purchase went through, then saves again.
        for (int i = 0; i < itemSelectButtons.Length; i++)
        {
            CanSelect(i);
        }

        SavePrefs();
    }

}
