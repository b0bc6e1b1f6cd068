using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One script per player object. Every helper checks the object's tag, "P1" or "P2", so each object
/// reacts only to its own axes and buttons.
/// </summary>
public class PlayerControls : MonoBehaviour
{
    CharacterController controller; //get character controller component

    public bool ctrlEnabledGlobal = true; //enable control until death (for transition scene)

    public float baseMoveSpeed = 10f; //default movespeed
    public float moveSpeed = 10; //actual movespeed

    public GameObject bombPrefab; //object to have seen while active

    public bool bombCalibrated; //player has finished calibrating bomb
    public float timeToCalibrate; //time needed to hold B before calibrating
    public float calibrateTime; //time current is holding for calibrate

    public Image CalibrationVis; //UI icon

    public float MaxTransRadius; //largest size transition can go before disappearing
    public float TransRadius; //radius of transition

    public float ExpanseRate; //how fast the transition expands

    GameObject transObj; //get child transition object

    bool expanding; //current state of expanding or not

    public int Range; //bomb power range 1~5 (with 3 multipliers the amount of exploding squares in each direction

    public List<Bomb> PrimedBombs = new List<Bomb>(); //list of bombs being primed

    public int bombCount; //amount of bombs able to be spawned, default 2

    public int bombCap; //max amount of bombs allowed

    public bool OutOfBombs; //if the player is out of bombs

    void Start()
    {
        moveSpeed = baseMoveSpeed; //have speed match default
        controller = GetComponent<CharacterController>(); //get character controller

        // Child 0 must be the transition sphere; reordering the children breaks priming.
        transObj = transform.GetChild(0).gameObject; //get the attached child (transition obj)
    }

    void Update()
    {
        if (ctrlEnabledGlobal) //enable functions only if not dead
        {
            Movement("P1", "MoveH1", "MoveV1"); //control p1's movement
            CalibrateBomb("P1", "Calibrate1", "P1Bomb", "P1Signal"); //allow p1 to spawn bomb
            PrimerExpanse("P1", "Prime1"); //allow p1 to expanse primer

            Movement("P2", "MoveH2", "MoveV2"); //control p2's movement
            CalibrateBomb("P2", "Calibrate2", "P2Bomb", "P2Signal"); //allow p2 to spawn bomb
            PrimerExpanse("P2", "Prime2"); //allow p2 to expanse primer

            // A timeToCalibrate of zero would make this fill infinite or NaN.
            CalibrationVis.fillAmount = calibrateTime / timeToCalibrate; //determines fill amount
        }

    }

    void Movement(string player, string moveX, string moveZ) //control how the player moves
    {
        if (this.tag == player) //if this information corresponds with player tag
        {
            // Keeps the player at the same height as bombs, which are placed at y 0.5.
            if (transform.position.y != 0.5f) //always keep y at a fixed level
            {
                transform.position = new Vector3(transform.position.x, .5f, transform.position.z); //set y to a fixed coord value
            }

            float DirectionX = Input.GetAxis(moveX); //get direction on horizontal
            float DirectionZ = Input.GetAxis(moveZ); //get direction on vertical

            Vector3 Direction = new Vector3(DirectionX, 0, DirectionZ); //putting direction into vector

            // Stops diagonals being faster: (1,0,1) has length 1.41 and is cut to 1, so top speed
            // stays moveSpeed.
            Direction = Vector3.ClampMagnitude(Direction, 1f); //set max magnitude to 1 for direction

            Direction *= moveSpeed; //adjust to movespeed

            // Scaling by deltaTime keeps the speed per second the same at any frame rate.
            controller.Move(Direction * Time.deltaTime); //move character controller
        }
    }

    /// <summary>
    /// Hold to charge calibrateTime up to timeToCalibrate, then release to drop a bomb on the
    /// rounded tile. Releasing early resets the charge.
    /// </summary>
    void CalibrateBomb(string player, string caliButton, string bombTag, string signalTag)
    {
        if (this.tag == player)
        {
            if (bombPrefab) //if bomb is not null
            { 
                // OutOfBombs is set again only on the press frame; it gates all the charge and
                // release logic below.
                if (Input.GetButtonDown(caliButton) && bombCount <= 0) //start calibration, if no bombs left then regardless, out of bombs = true
                {
                    OutOfBombs = true; //no more bombs left
                }

                if (Input.GetButtonDown(caliButton) && bombCount > 0) //start calibration
                {
                    OutOfBombs = false; //has bombs
                }

                if (!OutOfBombs) //if player has bombs left to use
                {
                    if (Input.GetButton(caliButton) && calibrateTime < timeToCalibrate) //calibrate time based on amount of time held
                    {
                        calibrateTime += Time.deltaTime; //increment time when B held
                    }
                    else if (calibrateTime >= timeToCalibrate)
                    {
                        bombCalibrated = true; //bomb is ready to spawn
                    }

                    if (Input.GetButtonUp(caliButton) && bombCalibrated) //place bomb when button is released
                    {
                        // Snaps to whole units, so a player at (3.6, y, -1.2) places at (4, 0.5,
                        // -1); checkIfPosEmpty compares these snapped positions.
                        Vector3 bombPosition = new Vector3(Mathf.RoundToInt(transform.position.x), 0.5f, //0.5f because of how bomb mesh is
                        Mathf.RoundToInt(transform.position.z)); //set y as 0.5f, but only if the bomb will spawn on a valid pos
                        if (checkIfPosEmpty(bombPosition)) //if this bomb position is not occupied
                        {
                            var Bomb = Instantiate(bombPrefab, new Vector3(Mathf.RoundToInt(transform.position.x), 0.5f, //0.5f because of how bomb mesh is
                            Mathf.RoundToInt(transform.position.z)), transform.rotation); //position bomb as integer to player and with correct 
                                                                                          //rotation

                            Bomb.GetComponent<Bomb>().Range = Range; //set bomb range from player
                            Bomb.GetComponent<Bomb>().Owner = this.tag; //assign bomb to owner (player)
                            Bomb.GetComponent<Bomb>().PCtrl = this; //have bomb reference player controls
                            Bomb.GetComponent<Bomb>().SignalTag = signalTag; //get player's tag of SiganlTag
                            // checkIfPosEmpty looks for this tag, so a bomb without it would not
                            // block the tile.
                            Bomb.tag = "Bomb"; //so that it has a health/type

                            calibrateTime = 0; //reset calibrate time
                            bombCalibrated = false; //recalibrate for next bomb

                            // Bomb.Explode gives the bomb back.
                            bombCount--; //lose bomb from active pool

                            if (bombCount >= 0) //if bomb count is... 0, player is officially out of bombs
                            {
                                OutOfBombs = true; //determines if player can place bomb at all or not
                            }
                        }

                        else
                        {
                            Debug.Log("Invalid placement");
                            calibrateTime = 0; //reset calibrate time
                        }

                    }

                    else if (Input.GetButtonUp(caliButton) && !bombCalibrated) //release button without reaching max explosions
                    {
                        calibrateTime = 0; //reset calibrate time
                    }
                }
            }
        }
    }

    /// <summary>
    /// FindGameObjectsWithTag returns only active objects. An exploded bomb is hidden but stays
    /// active until its delayed Destroy, so its tile stays blocked until then.
    /// </summary>
    public bool checkIfPosEmpty(Vector3 targetPos) //check if another bomb is on this game object
    {
        GameObject[] bombs = GameObject.FindGameObjectsWithTag("Bomb"); //get all game objects with a bomb tag

        foreach (GameObject bomb in bombs) //for each game object in list of bombs
        {
            if (bomb.transform.position == targetPos) //if the transform of the bomb is the same as the target position
            {
                return false; //that means something is already there
            }
        }

        return true; //nothing is found with a bomb at that position
    }

    /// <summary>
    /// Holding grows the transition at ExpanseRate per second up to MaxTransRadius at half speed;
    /// release detonates every primed bomb.
    /// </summary>
    void PrimerExpanse(string player, string primeButton)
    {
        if (this.tag == player)
        {
            if (Input.GetButton(primeButton)) //while being held...
            {
                expanding = true; //allow expansde
                // Movement already ran this frame, so the speed change applies from the next
                // frame.
                moveSpeed = baseMoveSpeed / 2f; //cut movespeed in half when expanse
            }

            else if (Input.GetButtonUp(primeButton)) //when held up...
            {
                expanding = false; //cannot expand
                moveSpeed = baseMoveSpeed; //back to base movespeed of 10

                if (PrimedBombs.Count > 0) //if there are primed bombs
                {
                    // Goes backwards because Explode removes the bomb from this list; a forward
                    // loop would skip entries.
                    for (int i = PrimedBombs.Count - 1; i >= 0; i--) //while the index is at count of bombs minus 1 and greater than or equal to 0, 
                                                                     //incrementing downwards...
                    {
                        PrimedBombs[i].Explode(); //call explode function and invoke on all primed bombs from max to min
                    }
                }
            }

            if (expanding && TransRadius < MaxTransRadius) //if expanding is true and radius is not at cap
            {
                transObj.SetActive(true); //activate transition visual
                // At ExpanseRate 10 and 60 fps this adds about 0.17 per frame, so radius 1 reaches
                // 5 in 0.4 s; the last step can pass the cap.
                TransRadius += ExpanseRate * Time.deltaTime; //increment radius by expanse rate times delta
                transObj.transform.localScale = new Vector3(TransRadius, TransRadius, TransRadius); //scale within loop until button released
                                                                                                    //set to radius because same vector
            }

            else if (!expanding) //if there is not expansion obviously
            {
                // A radius of 1 matches the unit scale set next.
                TransRadius = 1; //reset radius
                transObj.transform.localScale = Vector3.one; //reset local scale
                transObj.SetActive(false); //disable visualizer for player
            }
        }
    }

    /// <summary>
    /// Any explosion tile, the player's own included, ends control; the object stays in the scene,
    /// hidden.
    /// </summary>
    void OnTriggerEnter(Collider other) //either player enter this player's collider
    {
        if (other.CompareTag("Explosion")) //if this player enters an explosion
        {
            ctrlEnabledGlobal = false; //no more controlling player
            GetComponent<MeshRenderer>().enabled = false; //players disappear
            GetComponent<CharacterController>().enabled = false; //disable collider
        }
    }
}
