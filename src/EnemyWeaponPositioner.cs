/*
 * Places a laser built by EnemyWeaponBuilder.BuildLaser on a grid cell at the player's depth. It
 * then shifts the laser vertically by comparing its on-screen length with one cell's height,
 * parents it to the camera, and rotates it about the cell centre by angle degrees.
 */
using UnityEngine;

public class EnemyWeaponPositioner : MonoBehaviour {

    /// <summary>
    /// Uses the same grid-to-world mapping as Globals.GetWorldGridPosition, but takes the column
    /// and row as ints.
    /// </summary>
    private static Vector3 GetWorldGridPosition(int col, int row) {
        float xScale = (float)Screen.width / (Globals.Instance.cols);
        float yScale = ((Screen.height * (1 - Globals.Instance.bottomOffsetPercN)) / Globals.Instance.rows);

        float x = xScale / 2 + (xScale * col);
        float y = Screen.height * Globals.Instance.bottomOffsetPercN + yScale / 2 + (yScale * row);
        return Globals.mainCam.ScreenToWorldPoint(new Vector3(x, y, Mathf.Abs(Globals.playerObj.transform.position.z - Globals.mainCam.gameObject.transform.position.z)));
    }

    public static void PositionLaser(GameObject laser, int col, int row, float angle) {
        //position laser directly behind player on the z axis
        Vector3 pos = GetWorldGridPosition(col, row);
        laser.transform.position = pos;

        // The length, in world units, is read from laserHolder's first child, which is laserTop in
        // BuildLaser.
        float actualLen = laser.transform.Find("laserHolder").GetChild(0).gameObject.GetComponent<Renderer>().bounds.size.y;
        float yLen = ((Screen.height * (1 - Globals.Instance.bottomOffsetPercN)) / Globals.Instance.rows);

        Vector3 o1 = laser.transform.position + Vector3.up * actualLen / 2;
        Vector3 o2 = laser.transform.position + Vector3.down * actualLen / 2;

        Vector3 scrnp1 = Globals.mainCam.WorldToScreenPoint(o1);
        Vector3 scrnp2 = Globals.mainCam.WorldToScreenPoint(o2);
        float actualPixLen = scrnp1.y - scrnp2.y;
        // Both screen-space ends move up by half the difference between the laser's pixel length
        // and one cell's height. For example, a 300-pixel laser with 100-pixel cells moves up 100
        // pixels.
        float pixAdjust = (actualPixLen / 2) - yLen / 2;
        scrnp1.y += pixAdjust;
        scrnp2.y += pixAdjust;

        float newMidY = scrnp2.y + (scrnp1.y - scrnp2.y) / 2;

        Vector3 newPosScrnCoord = new Vector3(scrnp1.x, newMidY, Mathf.Abs(Globals.playerObj.transform.position.z - Globals.mainCam.gameObject.transform.position.z));
        Vector3 newPos = Globals.mainCam.ScreenToWorldPoint(newPosScrnCoord);

        laser.transform.position = newPos;
        laser.transform.parent = Globals.mainCam.gameObject.transform;
        // The rotation pivots on the original cell centre pos, not the shifted position, around
        // the z axis.
        laser.transform.RotateAround(pos, Vector3.forward, angle);
    }
}
