/*
 * Help section of the encyclopedia. Start parses the help XML into parallel title and description
 * lists, one entry per item in file order, then selects the first button. onClick maps a button to
 * an entry by number parsed from its name, sets both keys, and forces a mesh rebuild and autosize
 * pass so the description fits at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PanelEncContainerHelp:SlideScroll {
	public exSpriteFont txtTitle;
	public exSpriteFont txtDescr;
	public Transform selector;
	public TextAsset xmlHelp;


	List<string> titles=new List<string>();
	List<string> descriptions=new List<string>();


	protected override void Start() {
		base.Start();
		XMLParser parser = new XMLParser();
		XMLNode xDoc=parser.Parse(xmlHelp.text) ;
		XMLNode xHelpNode=xDoc.GetNodeList("help")[0]as XMLNode;
		XMLNodeList xItemList=xHelpNode.GetNodeList ("item");
		for (int i=0 ; i<xItemList.Count ;i++) {
			XMLNode xItem=xItemList[i] as XMLNode;
			String title= xItem.GetValue("@name");
			titles.Add(title);
			String description=(xItem.GetNodeList("text")[0]as XMLNode)["_text"].ToString();
	
			descriptions.Add(description);
		}

		onClick(buttons[0].gameObject);
	}

	protected override void onClick(GameObject go) {
		Utilites.setLocalPosX(selector,go.transform.localPosition.x);
		// The text after the first four characters of the name is a 1-based index; a name ending
		// in "3" after that prefix picks entry 2.
		int ind=int.Parse(go.name.Substring(4))-1;
		txtTitle.GetComponent<UILocalize>().SetKey(titles[ind]);
		txtDescr.GetComponent<UILocalize>().SetKey(descriptions[ind]);
		txtDescr.ForceUpdateMesh(txtDescr.meshFilter.mesh);
		txtDescr.GetComponent<exSpriteFontAutoSize>().Update();
	}
}
