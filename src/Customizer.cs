/*
 * Holds one character's hat, jacket and pants materials, their prices and ownership, and paints
 * them onto the character's renderers. On start it restores the equipped items and owned flags
 * from PlayerPrefs under this object's playerIndex and shows the equipped look.
 * itemMaterialNumbers holds what is being browsed and itemSelectedNumbers what is equipped.
 * UpdateItems shows the browsed items and Play the equipped ones.
 */
using UnityEngine;

public class Customizer : MonoBehaviour {

    public int playerIndex;

    public Renderer[] models;

    /// <summary>
    /// Positions in the renderer's material array for the hat, jacket and pants, in that order. The
    /// array's length also sets how many slots are loaded.
    /// </summary>
    public int[] itemMaterialIndexes;

    public Material[] hatMaterials;
    public Material[] jacketMaterials;
    public Material[] pantsMaterials;

    public int[] hatsPrices;
    public int[] jacketsPrices;
    public int[] pantsPrices;

    public int[] itemMaterialNumbers;

    public int[] itemSelectedNumbers;

    /// <summary>
    /// Parallel to the material arrays; element 0 of each is set owned on load.
    /// </summary>
    public bool[] boughtHats;
    public bool[] boughtJackets;
    public bool[] boughtPants;

    private void Start()
    {
        LoadPrefs();
    }

    void LoadPrefs()
    {
        itemSelectedNumbers = new int[itemMaterialIndexes.Length];
        itemMaterialNumbers = new int[itemMaterialIndexes.Length];
        
        for (int i = 0; i < itemMaterialNumbers.Length; i++)
        {
            itemSelectedNumbers[i] = PlayerPrefs.GetInt("player" + playerIndex + "_itemSelected" + i, 0);
        }

        for (int i = 0; i < itemMaterialNumbers.Length; i++)
        {
            itemMaterialNumbers[i] = itemSelectedNumbers[i];
        }

        boughtHats = new bool[hatMaterials.Length];
        boughtJackets = new bool[jacketMaterials.Length];
        boughtPants = new bool[pantsMaterials.Length];

        boughtHats[0] = true;
        boughtJackets[0] = true;
        boughtPants[0] = true;

        for (int i = 1; i < boughtHats.Length; i++)
        {
            boughtHats[i] = PlayerPrefs.GetInt("player" + playerIndex + "_item0_bought" + i, 0) == 1;
        }

        for (int i = 1; i < boughtJackets.Length; i++)
        {
            boughtJackets[i] = PlayerPrefs.GetInt("player" + playerIndex + "_item1_bought" + i, 0) == 1;
        }

        for (int i = 1; i < boughtPants.Length; i++)
        {
            boughtPants[i] = PlayerPrefs.GetInt("player" + playerIndex + "_item2_bought" + i, 0) == 1;
        }
        Play();
    }

    public void UpdateItems()
    {
        // The array is read from the first renderer only and then assigned to every renderer, so
        // all models take the first one's other materials.
        Material[] materials = models[0].sharedMaterials;
        materials[itemMaterialIndexes[0]] = hatMaterials[itemMaterialNumbers[0]];
        materials[itemMaterialIndexes[1]] = jacketMaterials[itemMaterialNumbers[1]];
        materials[itemMaterialIndexes[2]] = pantsMaterials[itemMaterialNumbers[2]];

        foreach (Renderer renderer in models)
        {
            renderer.sharedMaterials = materials;
        }
    }

    public void Play()
    {
        Material[] materials = models[0].sharedMaterials;
        materials[itemMaterialIndexes[0]] = hatMaterials[itemSelectedNumbers[0]];
        materials[itemMaterialIndexes[1]] = jacketMaterials[itemSelectedNumbers[1]];
        materials[itemMaterialIndexes[2]] = pantsMaterials[itemSelectedNumbers[2]];

        foreach (Renderer renderer in models)
        {
            renderer.sharedMaterials = materials;
        }
    }
}
