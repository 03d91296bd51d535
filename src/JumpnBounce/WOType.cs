/*
 * Numbers every kind of object a level can place, from blocks and the player start through
 * enemies, pickups, camera-bounds markers and visual pieces.
 */
using System;

namespace JumpnBounce
{
    #region Game Object Types
    /// <summary>
    /// Values come from position, starting at 0, as the trailing comments record; adding or
    /// removing a member anywhere but the end shifts the value of every member after it.
    /// </summary>
    public enum WOType
    {
        WO_BLOCK,                   //0
        WO_PLAYERSTART,             //1
        WO_LEVELEND,                //2
        WO_BREAKABLE,               //3
        WO_ENEMY_1,                 //4
        WO_ENEMY_2,                 //5
        WO_ENEMY_3,                 //6
        WO_INVISIBLEENEMY,          //7
        WO_EXTRABALL,               //8

        WO_SPEED,                   //9
        WO_CHECKPOINT,              //10
        WO_POINTS_1,                //11
        WO_POINTS_2,                //12
        WO_POINTS_3,                //13
        WO_POINTS_4,                //14
        WO_POINTS_5,                //15
        WO_SPRITE,                  //16

        /// <summary>
        /// The four DFA members are consecutive, 17 through 20.
        /// </summary>
        WO_DFASTART,                //17
        WO_DFASTOP,                 //18
        WO_DFATRIGGER,              //19
        WO_DFABLOCKSTOP,            //20

        WO_JAWUPPER,                //21
        WO_JAWLOWER,                //22

        WO_TRAMPOLINE,              //  23
        WO_FALLINGBLOCK,              //24
        WO_SPEEDTUBELEFT,              //25
        WO_SPEEDTUBERIGHT,              //26

        WO_ENEMYWAYPOINT,               //27
        WO_WAYPOINTENEMY,                  //28

        WO_FLAMETHROWER,                //29
        WO_BULLET,                      //30
        WO_ENEMYROLLING,                    //31

        /// <summary>
        /// The camera-bounds members are consecutive, 32 through 36.
        /// </summary>
        WO_CAMERABOUNDS_TYPE,            //32
        WO_CAMERABOUNDS,              //33

        WO_CAMERABOUNDS_ACTIVATE,         //34
        WO_CAMERABOUNDS_DEACTIVATE,       //35
        WO_CAMERABOUNDS_ACTIVE,           //36

        WO_SLIDESTOP,                     //37

        WO_BOOSTPICKUP,                           //38

        WO_SLIDEVISUAL,                   //39
        /// <summary>
        /// Last of 41 members, so valid values run from 0 to 40.
        /// </summary>
        WO_CHECKPOINTTEXT                   //40
    }
    #endregion
}
