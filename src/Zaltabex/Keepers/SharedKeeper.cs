/*
 * Component holding shared UI references: the main menu and the pedia UI each have reference, HD
 * and SHD atlases, plus objects for the menu, the loading screen and the library, queue and save
 * blocks.
 */
using UnityEngine;
namespace Zaltabex.Keepers{
public class SharedKeeper : MonoBehaviour {
	public UIAtlas mainMenuReferenceAtlas;
	public UIAtlas mainMenuHDAtlas;
	public UIAtlas mainMenuSHDAtlas;
	public GameObject mainMenu;
	public GameObject mainMenuButton;
	public GameObject loadingScreen;
	public UIAtlas pediaUIReferenceAtlas;
	public UIAtlas pediaUIHDAtlas;
	public UIAtlas pediaUISHDAtlas;
	public GameObject pediaUI;
	public GameObject libraryGroup;
	public GameObject libraryBlock;
	public GameObject queueBlock;
	public GameObject saveBlock;
}
}
