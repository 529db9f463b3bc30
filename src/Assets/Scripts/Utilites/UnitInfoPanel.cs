/*
 * Lays out a horizontal info strip holding a name label and four icon and text pairs, and sizes
 * its border to fit. showSmooth fades the panel in over 0.2 s and hooks calcWidth to run after
 * three of the auto-sized labels process their text. calcWidth then rebuilds the label meshes,
 * measures them, sets the border width and places each element from left to right. hideSmooth
 * fades the panel out and hands its callback to AlphaController.
 */
using UnityEngine;
using System;

public class UnitInfoPanel : MonoBehaviour {

    public exSprite sp1, sp2, sp3, sp4;
    public exSpriteFont txt1, txt2, txt3, txt4, txtName, txtDescription;

    public void showSmooth() {
        GetComponent<AlphaController>().show(0.2f, null, false);
        // Only txtName, txt3 and txt4 trigger a relayout when their text changes.
        txtName.GetComponent<exSpriteFontAutoSize>().OnAfterProcessText = calcWidth;
        txt3.GetComponent<exSpriteFontAutoSize>().OnAfterProcessText = calcWidth;
        txt4.GetComponent<exSpriteFontAutoSize>().OnAfterProcessText = calcWidth;
    }

    public void hideSmooth(Action onComplete) {
        GetComponent<AlphaController>().hide(0.2f, onComplete);
    }

    void onHide() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The total width is 244 plus the unscaled widths of the four icons and the measured widths of
    /// the five labels. The meshes are rebuilt first so that boundingRect reflects the current
    /// text.
    /// </summary>
    public void calcWidth() {
        const int minW = 244;
        const float div = 17f;
        const float divicon = 7f;

        float w = minW + sp1.width + sp2.width + sp3.width + sp4.width;
        txtName.ForceUpdateMesh(txtName.meshFilter.mesh);
        txt1.ForceUpdateMesh(txt1.meshFilter.mesh);
        txt2.ForceUpdateMesh(txt2.meshFilter.mesh);
        txt3.ForceUpdateMesh(txt3.meshFilter.mesh);
        txt4.ForceUpdateMesh(txt4.meshFilter.mesh);

        w += txtName.boundingRect.width;
        w += txt1.boundingRect.width;
        w += txt2.boundingRect.width;
        w += txt3.boundingRect.width;
        w += txt4.boundingRect.width;

        GetComponent<exSpriteBorder>().width = w;

        // Placement starts at the rounded left half-width, shifted right by 83. Each label is
        // followed by a 17-unit gap, and each icon advances by its scaled width plus 7. For w =
        // 600 the name label sits at x = −300 + 83 = −217.
        float x = Mathf.Round(-w/2) + 83;

        Utilites.setLocalPosX(txtName.transform, x);
        x += txtName.boundingRect.width + div;
        Utilites.setLocalPosX(sp1.transform, x);
        x += sp1.width*sp1.scale.x + divicon;
        Utilites.setLocalPosX(txt1.transform, x);
        x += txt1.boundingRect.width + div;
        Utilites.setLocalPosX(sp2.transform, x);
        x += sp2.width * sp2.scale.x + divicon;
        Utilites.setLocalPosX(txt2.transform, x);
        x += txt2.boundingRect.width + div;
        Utilites.setLocalPosX(sp3.transform, x);
        x += sp3.width * sp3.scale.x + divicon;
        Utilites.setLocalPosX(txt3.transform, x);
        x += txt3.boundingRect.width + div;
        Utilites.setLocalPosX(sp4.transform, x);
        x += sp4.width * sp4.scale.x + divicon;
        Utilites.setLocalPosX(txt4.transform, x);
    }
}
