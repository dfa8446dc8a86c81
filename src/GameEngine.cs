/*
 * Runs a Unity battle scene by rebuilding its sprites from a Map model on every frame. Start
 * creates the map and caps the frame rate at one, so each Update is one simulation step. Each step
 * clears the previous frame's child objects, advances every living unit, and redraws all units as
 * prefab instances parented under this object. It then shows the stats of whichever unit a raycast
 * under the mouse hits. The map is the only shared state: save and load write and read it whole
 * with BinaryFormatter, and stop/start pause and resume stepping through Time.timeScale.
 */
using System;
using UnityEngine.UI;
using System.Security.Policy;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.IO;

[Serializable()]

public class GameEngine : MonoBehaviour
{
    /// <summary>
    /// Receives the ToString text of the unit found under the mouse by Click, and a fixed string
    /// from ChangedText.
    /// </summary>
    public UnityEngine.UI.Text Texts;
    /// <summary>
    /// These prefabs are chosen by exact unit type and Faction. Living units with Faction 1 get the
    /// blue variant and any other faction gets the orange one. Dead units of every type are drawn
    /// with Skeleton, so corpses stay visible where they fell.
    /// </summary>
    public GameObject blueMelee;
    public GameObject orangeMelee;
    public GameObject blueRange;
    public GameObject orangeRange;
    public GameObject BlueLich;
    public GameObject OrangeLich;
    public GameObject RogueUnit;
    public GameObject Skeleton;

    /// <summary>
    /// The whole model, with units, positions and health, lives here; load replaces this reference
    /// outright with the deserialized map.
    /// </summary>
    Map map;
    private RaycastHit hit;
    void Start()
    {
        map = new Map(20,20,20,20);
        // Drawing once here makes units visible before the first Update step runs.
        Display();
        // One frame per second means one simulation tick per second, because Update moves and
        // fights every unit exactly once per frame.
        Application.targetFrameRate = 1;
    }
    void Update()
    {
        // Order matters. Display creates fresh instances on every call and never reuses old ones,
        // so they must be cleared first or they would pile up. Click runs last so it compares
        // against positions that UpdateMap has just changed.
        Destroy();
        UpdateMap();
        Display();
        Click();

    }

   
    /// <summary>
    /// Dispatches on the exact runtime type with GetType, so a subclass of these types matches no
    /// branch and is not drawn. Each branch also requires the expected Symbol before it
    /// instantiates anything.
    /// </summary>
    public void Display()
    {
        foreach(Unit u in map.Units)
        {
            if(u.GetType() == typeof(MeleeUnit))
            {
                MeleeUnit M = (MeleeUnit)u;
                if(M.Symbol == "M")
                {
                    if(!M.IsDead() && M.Faction == 1)
                    {
                        GameObject myUnit = Instantiate(blueMelee, new Vector2(M.XPos,M.YPos), Quaternion.identity);
                        myUnit.transform.parent = this.transform;
                    }
                    else if(!M.IsDead())
                    {
                        GameObject myUnit = Instantiate(orangeMelee, new Vector2(M.XPos, M.YPos), Quaternion.identity);
                        myUnit.transform.parent = this.transform;
                    }
                    // This check is separate from the two above, but those only fire for living
                    // units, so each unit gets exactly one prefab per frame.
                    if(M.IsDead())
                    {
                        GameObject myUnit = Instantiate(Skeleton, new Vector2(M.XPos, M.YPos), Quaternion.identity);
                        myUnit.transform.parent = this.transform;

                    }
                }
            }
            else if (u.GetType() == typeof(RangedUnit))
            {
                RangedUnit R = (RangedUnit)u;
                if(R.Symbol == "R")
                {
                    if(!R.IsDead() && R.Faction == 1)
                    {
                        GameObject myUnit = Instantiate(blueRange, new Vector2(R.XPos, R.YPos), Quaternion.identity);
                        myUnit.transform.parent = this.transform;
                    }
                    else if(!R.IsDead())
                    {
                        GameObject myUnit = Instantiate(orangeRange, new Vector2(R.XPos, R.YPos), Quaternion.identity);
                        myUnit.transform.parent = this.transform;
                    }
                    if(R.IsDead())
                    {
                        GameObject myUnit = Instantiate(Skeleton, new Vector2(R.XPos, R.YPos), Quaternion.identity);
                        myUnit.transform.parent = this.transform;

                    }
                }
            }
            else if (u.GetType() == typeof(lich))
            {
                lich A = (lich)u;
                if(A.Symbol == "A")
                {
                    if(!A.IsDead() && A.Faction == 1)
                    {
                        GameObject myUnit = Instantiate(BlueLich, new Vector2(A.XPos, A.YPos), Quaternion.identity);
                        myUnit.transform.parent = this.transform;
                    }
                    else if(!A.IsDead())
                    {
                        GameObject myUnit = Instantiate(OrangeLich, new Vector2(A.XPos, A.YPos), Quaternion.identity);
                        myUnit.transform.parent = this.transform;
                    }
                    if(A.IsDead())
                    {
                        GameObject myUnit = Instantiate(Skeleton, new Vector2(A.XPos, A.YPos), Quaternion.identity);
                        myUnit.transform.parent = this.transform;

                    }
                }
            }
            else if( u.GetType() == typeof(Rogue))
            {
                Rogue V = (Rogue)u;
                if(V.Symbol == "V")
                {
                    // Only living Rogues with Faction 1 get an object; a living Rogue of any other
                    // faction is not drawn at all.
                    if(!V.IsDead() && V.Faction == 1)
                    {
                        GameObject myUnit = Instantiate(RogueUnit, new Vector2(V.XPos, V.YPos), Quaternion.identity);
                        myUnit.transform.parent = this.transform;
                    }
                   
                    if(V.IsDead())
                    {
                        GameObject myUnit = Instantiate(Skeleton, new Vector2(V.XPos, V.YPos), Quaternion.identity);
                        myUnit.transform.parent = this.transform;

                    }
                }
            }
        }

    }

    /// <summary>
    /// Makes four passes over map.Units, in the order melee, ranged, lich, rogue, so all melee
    /// units act before any ranged unit each tick. A unit killed earlier in the same tick fails the
    /// Health check and skips its turn.
    /// </summary>
    public void UpdateMap()
    {
        // When paused this returns at once, while Update keeps drawing and reading clicks.
        if (Time.timeScale == 0) return;
        foreach (Unit u in map.Units)
        {
            bool FoundaEnemy = false;
            if (u.GetType() == typeof(MeleeUnit))
            {
                MeleeUnit M = (MeleeUnit)u;
                if (M.Health > 0)
                {
                    foreach (Unit other in map.Units)
                    {
                        // Combat is called for every unit that inRange accepts, so one attacker
                        // can hit several targets in a single tick.
                        if (u.inRange(other))
                        {
                            u.Combat(other);
                            FoundaEnemy = true;
                        }
                    }
                    if (!FoundaEnemy)
                    {
                        // The unit moves only when nothing was in range, taking one step in the
                        // direction DirectionTo gives toward the unit Closest returns.
                        Unit close = u.Closest(map.Units);
                        M.Move(M.DirectionTo(close));
                    }
                    //This is in an attempt to try and fix the "bug" where they just stand still
                    if (M.Health < 101)
                    {
                        // The integer overload of Random.Range excludes its upper bound, so j is 0
                        // to 3 and maps to one compass step; for example, j = 2 moves the unit
                        // South. This extra step follows the attack or approach, for any unit
                        // whose Health is below 101.
                        int j = UnityEngine.Random.Range(0, 4);
                        if (j == 0)
                        {
                            M.Move(Direction.North);
                        }
                        if (j == 1)
                        {
                            M.Move(Direction.East);
                        }
                        if (j == 2)
                        {
                            M.Move(Direction.South);
                        }
                        if (j == 3)
                        {
                            M.Move(Direction.West);
                        }
                    }
                }
                else
                {
                    M.IsDead();
                    if (M.IsDead())
                    {
                    }
                }
            }
        }
        // Same turn logic as the melee pass, for RangedUnit only.
        foreach (Unit u in map.Units)
        {
            bool FoundaEnemy = false;
            if (u.GetType() == typeof(RangedUnit))
            {
                RangedUnit R = (RangedUnit)u;
                if (R.Health > 0)
                {
                    foreach (Unit other in map.Units)
                    {
                        if (u.inRange(other))
                        {
                            u.Combat(other);
                            FoundaEnemy = true;
                        }
                    }
                    if (!FoundaEnemy)
                    {
                        Unit close = u.Closest(map.Units);
                        R.Move(R.DirectionTo(close));
                    }
                    //This is in an attempt to try and fix the "bug" where they just stand still
                    if (R.Health < 101)
                    {
                        int j = UnityEngine.Random.Range(0, 4);
                        if (j == 0)
                        {
                            R.Move(Direction.North);
                        }
                        if (j == 1)
                        {
                            R.Move(Direction.East);
                        }
                        if (j == 2)
                        {
                            R.Move(Direction.South);
                        }
                        if (j == 3)
                        {
                            R.Move(Direction.West);
                        }
                    }
                }
                else
                {
                    R.IsDead();
                    if (R.IsDead())
                    {
                    }
                }
            }
        }
        // Same turn logic, for lich units.
        foreach (Unit u in map.Units)
        {
            bool FoundaEnemy = false;
            if (u.GetType() == typeof(lich))
            {
                lich R = (lich)u;
                if (R.Health > 0)
                {
                    foreach (Unit other in map.Units)
                    {
                        if (u.inRange(other))
                        {
                            u.Combat(other);
                            FoundaEnemy = true;
                        }
                    }
                    if (!FoundaEnemy)
                    {
                        Unit close = u.Closest(map.Units);
                        R.Move(R.DirectionTo(close));
                    }
                    //This is in an attempt to try and fix the "bug" where they just stand still
                    if (R.Health < 101)
                    {
                        int j = UnityEngine.Random.Range(0, 4);
                        if (j == 0)
                        {
                            R.Move(Direction.North);
                        }
                        if (j == 1)
                        {
                            R.Move(Direction.East);
                        }
                        if (j == 2)
                        {
                            R.Move(Direction.South);
                        }
                        if (j == 3)
                        {
                            R.Move(Direction.West);
                        }
                    }
                }
                else
                {
                    R.IsDead();
                    if (R.IsDead())
                    {
                    }
                }
            }
        }
        // Same turn logic, for Rogue units.
        foreach (Unit u in map.Units)
        {
            bool FoundaEnemy = false;
            if (u.GetType() == typeof(Rogue))
            {
                Rogue R = (Rogue)u;
                if (R.Health > 0)
                {
                    foreach (Unit other in map.Units)
                    {
                        if (u.inRange(other))
                        {
                            u.Combat(other);
                            FoundaEnemy = true;
                        }
                    }
                    if (!FoundaEnemy)
                    {
                        Unit close = u.Closest(map.Units);
                        R.Move(R.DirectionTo(close));
                    }
                    //This is in an attempt to try and fix the "bug" where they just stand still
                    if (R.Health < 101)
                    {
                        int j = UnityEngine.Random.Range(0, 4);
                        if (j == 0)
                        {
                            R.Move(Direction.North);
                        }
                        if (j == 1)
                        {
                            R.Move(Direction.East);
                        }
                        if (j == 2)
                        {
                            R.Move(Direction.South);
                        }
                        if (j == 3)
                        {
                            R.Move(Direction.West);
                        }
                    }
                }
                else
                {
                    R.IsDead();
                    if (R.IsDead())
                    {
                    }
                }
            }
        }
    }
    /// <summary>
    /// Runs every frame with no button check, so the panel follows whatever the mouse is over. A 2D
    /// raycast from the camera through the cursor returns a hit that converts to true when a
    /// collider is struck. Units are matched by exact equality between the collider's position and
    /// XPos/YPos, which holds because Display places each instance at exactly those coordinates. If
    /// several units share a cell, the last match in the list sets the text.
    /// </summary>
    public void Click()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);


        var hit = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity);
        if(hit)
        {
            float p_x; float p_y;
            p_x = hit.collider.transform.position.x;
            p_y = hit.collider.transform.position.y;
            foreach (Unit u in map.Units)
            {

                {
                    if (u.GetType() == typeof(RangedUnit))
                    {
                        RangedUnit R = (RangedUnit)u;

                        if (R.XPos == p_x && R.YPos == p_y)
                        {
                            Texts.text = R.ToString();
                        }
                    }
                    else if (u.GetType() == typeof(MeleeUnit))
                    {
                        MeleeUnit M = (MeleeUnit)u;
                        if (M.XPos == p_x && M.YPos == p_y)
                        {
                            Texts.text = M.ToString();
                        }
                    }
                    else if (u.GetType() == typeof(lich))
                    {
                        lich L = (lich)u;
                        if (L.XPos == p_x && L.YPos == p_y)
                        {
                            Texts.text = L.ToString();
                        }
                    }
                    else if (u.GetType() == typeof(Rogue))
                    {
                        Rogue R = (Rogue)u;

                        if (R.XPos == p_x && R.YPos == p_y)
                        {
                            Texts.text = R.ToString();
                        }
                    }


                }
            }
        }
    }
    /// <summary>
    /// Inside this parameterless method, Destroy(child.gameObject) resolves to Unity's
    /// Object.Destroy overload, not back to this method. Unity defers the actual removal until the
    /// end of the frame, so the old objects are gone before rendering.
    /// </summary>
    public void Destroy()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }
    private void ChangedText()
    {
        // GetMouseButton(0) is true on every frame that the left button is held down, not only on
        // the press.
        if (Input.GetMouseButton(0))
        {
            Texts.text = $"test Text";
        }
    }
    /// <summary>
    /// FileMode.Create overwrites any earlier Save.dat. The relative path resolves against the
    /// process working directory. Serializing requires Map and everything it references to be
    /// marked serializable.
    /// </summary>
    public void save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        using (FileStream fs = new FileStream($"Save.dat", FileMode.Create, FileAccess.Write, FileShare.None))
        {
            bf.Serialize(fs, map);
        }
    }
    /// <summary>
    /// Returns silently when no save exists and leaves the current map in place. The binder is set
    /// before Deserialize, so SaveBinder's code decides how the type names stored in the file are
    /// resolved.
    /// </summary>
    public void load()
    {
        if (!File.Exists("Save.dat")) return;
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SaveBinder();
        using (FileStream fs = new FileStream("Save.dat", FileMode.Open, FileAccess.Read, FileShare.None))
        {
            map = (Map)bf.Deserialize(fs);
        }
        // If the game is paused, UpdateMap returns at once, so the loaded state is shown without
        // being advanced.
        UpdateMap();
        Display();
    }
    public void stop()
    {
        // Only UpdateMap checks timeScale, so drawing and mouse inspection go on while paused.
        Time.timeScale = 0;
    }
    public void start()
    {
        Time.timeScale = 1;

    }
}

/// <summary>
/// The four values are reached in UpdateMap through explicit comparisons on j, not through casts,
/// so their order here does not change which step a given j produces.
/// </summary>
public enum Direction
{
    North, East, South,West
}
