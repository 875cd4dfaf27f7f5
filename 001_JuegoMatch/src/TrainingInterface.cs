/*
 * Holds Inspector-set references to the training screen's panels, labels, skill pentagon, position
 * sprite and partner players. It contains no logic.
 */
using FOX3api;
using UnityEngine;
using System.Collections.Generic;
using Torravan;

public class TrainingInterface : MonoBehaviour
{
	public GameObject dataPanel;
	public GameObject playerSlot;
	public GameObject partnersPanel;
	
	public UILabel level;
	public UILabel experience;
	public UILabel title;
	public UILabel subtitle;
	public UILabel requiredTP;
	public SkillsPentagon pentagon;
	public UISprite playerPosition;
	
	public List<PartnerPlayerScript> partnerPlayers;
	public GameObject maxLevelGO;
}
