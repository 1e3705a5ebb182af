/*
 * Static helpers that stretch an object's x or y scale so its on-screen size is a fraction of one
 * grid cell, measured by projecting its bound edges at the player's depth through the main camera.
 */
using UnityEngine;

public class ScaleToGrid : MonoBehaviour {

	public static void XScale(GameObject go, float gridFactor, float playerZ){
		//scale the fill to fit the width of a grid cell
		go.transform.position = new Vector3 (go.transform.position.x,go.transform.position.y,playerZ);
		Vector3 leftPoint = go.transform.position + Vector3.left * go.GetComponent<Renderer>().bounds.extents.x;
		Vector3 rightPoint = go.transform.position + Vector3.right * go.GetComponent<Renderer>().bounds.extents.x;
		Vector3 leftScreenPoint = Globals.mainCam.WorldToScreenPoint(leftPoint);
		Vector3 rightScreenPoint = Globals.mainCam.WorldToScreenPoint(rightPoint);
		float dist = Mathf.Abs(leftScreenPoint.x - rightScreenPoint.x);
		// Cell width is screen width divided by cols; the float cast avoids integer division.
		// Example: 1920 / 16 × 0.8 = 96 pixels.
		float tarDist = (float)Screen.width / Globals.Instance.cols * gridFactor; 
		float scaleFactor = tarDist / dist;
		
		go.transform.localScale = new Vector3 (go.transform.localScale.x * scaleFactor,go.transform.localScale.y,go.transform.localScale.z); 
	}

	public static void YScale(GameObject go, float gridFactor, float playerZ){
		//scale the fill to fit the height of a grid cell
		go.transform.position = new Vector3 (go.transform.position.x,go.transform.position.y,playerZ);
		Vector3 upPoint = go.transform.position + Vector3.up * go.GetComponent<Renderer>().bounds.extents.y;
		Vector3 downPoint = go.transform.position + Vector3.down * go.GetComponent<Renderer>().bounds.extents.y;
		Vector3 upScreenPoint = Globals.mainCam.WorldToScreenPoint(upPoint);
		Vector3 downScreenPoint = Globals.mainCam.WorldToScreenPoint(downPoint);
		float dist = Mathf.Abs(upScreenPoint.y - downScreenPoint.y);
		// Rows share the height left after the bottomOffsetPercN fraction, e.g. 1080 × (1 − 0.2) /
		// 8 × 1 = 108 pixels.
		float tarDist = Screen.height * (1-Globals.Instance.bottomOffsetPercN)/ Globals.Instance.rows * gridFactor; 
		float scaleFactor = tarDist / dist;
		
		go.transform.localScale = new Vector3 (go.transform.localScale.x,go.transform.localScale.y * scaleFactor,go.transform.localScale.z); 
	}
}
