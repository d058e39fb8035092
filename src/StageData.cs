/*
 * Holds a stage's index and the name of the scene loaded for it.
 */
using UnityEngine;
using System.Xml.XPath;
using System.Xml.Serialization;
using DALTETEC.Core;

public class StageData {
	public int StageIndex;
	
	public string SceneName;
}
