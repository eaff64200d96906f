/*
 * Dresses a character when the scene starts. It finds eight body-part objects by name, reads the
 * saved clothing numbers through PlayerPrefsManager, and sets each part's SpriteRenderer to the
 * matching sprite from the inspector-assigned arrays. Start runs this in order, so the lookups and
 * LoadSettings finish before any Select method indexes an array.
 */
using UnityEngine;

public class SelectClothesScript : MonoBehaviour
{
	private int shirt = 1, pants = 1, shoes = 1, hat = 1;

	private GameObject shirtBodyObject, shirtUpperArmObject, shirtArmObject, pantsBodyObject,
		pantsThighObject, pantsLegObject, shoesObject, hatObject;

	public Sprite[] shirtBodySprites, shirtUpperArmSprites, shirtArmSprites, pantsBodySprites,
		pantsThighSprites, pantsLegSprites, shoesSprites, hatSprites;

	private void Start()
	{
		// GameObject.Find returns only active objects with exactly this name. If a part is
		// missing, its field is null and the later Select call throws.
		shirtBodyObject = GameObject.Find("shirtBody");
		shirtUpperArmObject = GameObject.Find("shirtUpperArm");
		shirtArmObject = GameObject.Find("shirtArm");
		pantsBodyObject = GameObject.Find("pantsBody");
		pantsThighObject = GameObject.Find("pantsThigh");
		pantsLegObject = GameObject.Find("pantsLeg");
		shoesObject = GameObject.Find("shoes");
		hatObject = GameObject.Find("hat");

		LoadSettings();

		// Shirt, pants and shoes are shifted to zero-based indexes, so a saved shirt of 1 uses
		// element 0 of each shirt array. Hat is passed unchanged, so a saved hat of 1 uses
		// hatSprites[1].
		SelectShirt(shirt-1);
		SelectPants(pants-1);
		SelectShoes(shoes-1);
		SelectHat(hat);
	}

	private void SelectShirt(int number)
	{
		// The three shirt arrays share one index, so they need the same length and order.
		shirtBodyObject.GetComponent<SpriteRenderer>().sprite = shirtBodySprites[number];
		shirtUpperArmObject.GetComponent<SpriteRenderer>().sprite = shirtUpperArmSprites[number];
		shirtArmObject.GetComponent<SpriteRenderer>().sprite = shirtArmSprites[number];
	}

	private void SelectPants(int number)
	{
		pantsBodyObject.GetComponent<SpriteRenderer>().sprite = pantsBodySprites[number];
		pantsThighObject.GetComponent<SpriteRenderer>().sprite = pantsThighSprites[number];
		pantsLegObject.GetComponent<SpriteRenderer>().sprite = pantsLegSprites[number];
	}

	private void SelectShoes(int number)
	{
		shoesObject.GetComponent<SpriteRenderer>().sprite = shoesSprites[number];
	}

	private void SelectHat(int number)
	{
		hatObject.GetComponent<SpriteRenderer>().sprite = hatSprites[number];
	}

	private void LoadSettings()
	{
		PlayerPrefsManager.instance.Load();

		shirt = PlayerPrefsManager.instance.shirt;
		pants = PlayerPrefsManager.instance.pants;
		shoes = PlayerPrefsManager.instance.shoes;
		hat = PlayerPrefsManager.instance.hat;
	}
}
