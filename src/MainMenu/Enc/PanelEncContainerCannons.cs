/*
 * Fills the encyclopedia's cannon tab. initialize records one upgrade in the save, attaches each
 * button's cannon image as a child named "ico", and wires the clicks. It then locks buttons by
 * openedUpgrades and selects the first one. Selecting a button swaps highlight textures, shows the
 * gun sprite matching the name's first letter, and sets the poster and stats from CannonInfo.
 */
using UnityEngine;

public class PanelEncContainerCannons : MonoBehaviour
{
    public string texLock;
    public exButton[] buttons;
    public exAtlas atlasPosters1;
    public exAtlas atlasPosters2;
    exButton btCurrent;

    string textureNormal;
    string textureOver;

    public exSprite btMg;
    public exSprite btHg;
    public exSprite btEg;
    public exSprite btSg;

    public exSprite card;

    public exSpriteFont txtDescr;
    public exSpriteFont txtAttack;
    public exSpriteFont txtSpeed;
    public exSpriteFont txtAmmo;
    public exSpriteFont txtDistance;
    public void initialize(MainMenu mainMenu)
    {
        // This runs before updateGUI, so whatever it records in the save is seen by the lock pass.
        Saves.curSaves.addBuyedUpgrade("m", "1");
        buttons[0].initialize(); 
        // The first button's textures serve as the shared normal and over pair for every button.
        textureNormal = buttons[0].normalTexture;
        textureOver = buttons[0].overTexture;
        for(int i = 0; i < buttons.Length; i++)
        {
            var bt = buttons[i];
            Transform img = mainMenu.cannonImages.getCannonObj(bt.name);
            img.parent = bt.transform;
            img.name = "ico";
            img.localScale = new Vector3(0.95f, 0.95f, 1);
            img.localPosition = new Vector3(5, 7, -1);

            bt.onClick += HandleBtonClick;
        }
        updateGUI();
        
        HandleBtonClick(buttons[0], null);
    }

    public void updateGUI()
    {
        processLock("m");
        processLock("h");
        processLock("l");
        processLock("s");
    }

    void processLock(string prefix)
    {
        // Six child names per prefix, from "h1" up to "h4-2" for "h", make 24 across the four
        // prefixes. Each must exist as a child, or FindChild returns null and the next call
        // throws.
        setbtLock(prefix + "1");
        setbtLock(prefix + "2");
        setbtLock(prefix + "3-1");
        setbtLock(prefix + "3-2");
        setbtLock(prefix + "4-1");
        setbtLock(prefix + "4-2");
    }

    void setbtLock(string s)
    {
        var bt = transform.FindChild(s).GetComponent<MouseInteractive>();
        // A name found in openedUpgrades is unlocked; otherwise it gets the inactive cell, a
        // hidden icon and disabled input.
        bool active = Saves.curSaves.openedUpgrades.IndexOf(s) > -1;
        exSprite spr = bt.GetComponent<exSprite>();
        string spLockName = active ?  "cell" : "cell_nonact";
        spr.SetSprite(spr.atlas, spr.atlas.GetIndexByName(spLockName), false);
        bt.transform.FindChild("ico").gameObject.SetActive(active);
        bt.enabled = active;
    }

    void HandleBtonClick(object sender, System.EventArgs e)
    {
        exButton bt = sender as exButton;
        // Re-clicking the selected button does nothing.
        if(bt == btCurrent)
        {
            return;
        }
        if(btCurrent != null)
        {
            btCurrent.normalTexture = textureNormal;
            btCurrent.overTexture = textureOver;
        }
        btCurrent = bt;

        // selected
        btCurrent.normalTexture = textureOver;
        // The first letter of the name picks one of four gun sprites; "l3-1" shows btEg.
        btMg.gameObject.SetActive(btCurrent.name[0] == 'm');
        btHg.gameObject.SetActive(btCurrent.name[0] == 'h');
        btEg.gameObject.SetActive(btCurrent.name[0] == 'l');
        btSg.gameObject.SetActive(btCurrent.name[0] == 's');

        string posterName = btCurrent.name + "_poster";
        int indxPost1 = atlasPosters1.GetIndexByName(posterName);
        // The poster is looked up in atlasPosters1 first and falls back to atlasPosters2 when the
        // index is negative.
        exAtlas at = indxPost1 >= 0 ? atlasPosters1 : atlasPosters2;
        card.SetSprite(at, at.GetIndexByName(posterName), false);

        // Entries 0, 2, 3 and 5 are colours, 9 and 10 are shown as text, and 1, 4 and 8 are
        // localisation keys.
        var data = CannonInfo.getCannonInfo(btCurrent.name);

        Utilites.setColor(txtAttack, (Color)data[0]);
        Utilites.setColor(txtSpeed, (Color)data[2]);
        Utilites.setColor(txtAmmo, (Color)data[3]);
        Utilites.setColor(txtDistance, (Color)data[5]);

        txtAttack.text = data[9].ToString();
        txtSpeed.GetComponent<UILocalize>().SetKey(data[1].ToString());
        txtAmmo.text = data[10].ToString();
        txtDistance.GetComponent<UILocalize>().SetKey(data[4].ToString());
        txtDescr.GetComponent<UILocalize>().SetKey(data[8].ToString());
        // The mesh is rebuilt and autosize run right after the key change, so sizing uses the new
        // description.
        txtDescr.ForceUpdateMesh(txtDescr.meshFilter.mesh);
        txtDescr.GetComponent<exSpriteFontAutoSize>().Update();
    }

    void Update()
    {
    }


}
