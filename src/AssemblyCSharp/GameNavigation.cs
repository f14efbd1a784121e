/*
 * Keeps the game's current and previous screen state in static fields and checks requested screen
 * changes against a fixed table built once in the static constructor. Each table entry maps a
 * state to the states it may move to next and to one back state. SetGameState and SetGameStateOnly
 * accept a target only if it appears in either of these, while the CurrentState setter assigns
 * without any check. Every accepted change to a different state calls gMain.ShowInterstitial, so
 * gMain must be assigned before the first state change.
 */
using System.Collections.Generic;

namespace AssemblyCSharp
{
    public static class GameNavigation
    {
        
        /// <summary>
        /// Starts as NONE; GlobalMain's Awake moves it to MAINMENU when it finds it still NONE.
        /// </summary>
        private static GAME_STATE mCurrentGameState = GAME_STATE.NONE;
        /// <summary>
        /// Written only by the CurrentState setter and SetGameState; SetGameStateOnly leaves it
        /// unchanged.
        /// </summary>
        private static GAME_STATE mLastGameSate = GAME_STATE.NONE;

        /// <summary>
        /// GlobalMain's Awake assigns this; while it is null, any change to a different state
        /// throws at the interstitial call.
        /// </summary>
        public static GlobalMain gMain
        {
            get;
            set;
        }

        /// <summary>
        /// Builds the transition table: for each key state, the states reachable forward and a
        /// single back state. For example, LEVEL_SELECTOR may go to MAINMENU, INGAME_TUTORIAL,
        /// INGAME or COINSHOP, and its back state is MAINMENU. INGAME may go only to PAUSE or
        /// RACE_FINISH, with NONE as its back state.
        /// </summary>
        static GameNavigation()
        {
            NavigationDictionary = new Dictionary<GAME_STATE, NavigationStep>();
            NavigationDictionary.Add(GAME_STATE.NONE, new NavigationStep(GAME_STATE.NONE, new GAME_STATE[] { GAME_STATE.NONE }, GAME_STATE.NONE));
            NavigationDictionary.Add(GAME_STATE.MAINMENU, new NavigationStep(GAME_STATE.MAINMENU, new GAME_STATE[] { GAME_STATE.COINSHOP, GAME_STATE.CREDITS, GAME_STATE.LEVEL_SELECTOR, GAME_STATE.OPTIONS }, GAME_STATE.NONE));
            NavigationDictionary.Add(GAME_STATE.COINSHOP, new NavigationStep(GAME_STATE.COINSHOP, new GAME_STATE[] { GAME_STATE.COINSHOP, GAME_STATE.MAINMENU, GAME_STATE.OPTIONS, GAME_STATE.CREDITS, GAME_STATE.LEVEL_SELECTOR }, GAME_STATE.MAINMENU));
            NavigationDictionary.Add(GAME_STATE.CREDITS, new NavigationStep(GAME_STATE.CREDITS, new GAME_STATE[] { GAME_STATE.MAINMENU, GAME_STATE.COINSHOP }, GAME_STATE.MAINMENU));
            NavigationDictionary.Add(GAME_STATE.OPTIONS, new NavigationStep(GAME_STATE.OPTIONS, new GAME_STATE[] { GAME_STATE.MAINMENU, GAME_STATE.COINSHOP  }, GAME_STATE.MAINMENU));
            NavigationDictionary.Add(GAME_STATE.LEVEL_SELECTOR, new NavigationStep(GAME_STATE.LEVEL_SELECTOR, new GAME_STATE[] { GAME_STATE.MAINMENU, GAME_STATE.INGAME_TUTORIAL, GAME_STATE.INGAME, GAME_STATE.COINSHOP }, GAME_STATE.MAINMENU));
            NavigationDictionary.Add(GAME_STATE.INGAME, new NavigationStep(GAME_STATE.INGAME, new GAME_STATE[] { GAME_STATE.PAUSE, GAME_STATE.RACE_FINISH }, GAME_STATE.NONE));
            NavigationDictionary.Add(GAME_STATE.RACE_FINISH, new NavigationStep(GAME_STATE.INGAME, new GAME_STATE[] { GAME_STATE.INGAME, GAME_STATE.RACE_FINISH_OFFERGUY, GAME_STATE.MAINMENU, GAME_STATE.LEVEL_SELECTOR }, GAME_STATE.NONE));
            NavigationDictionary.Add(GAME_STATE.PAUSE, new NavigationStep(GAME_STATE.PAUSE, new GAME_STATE[] { GAME_STATE.INGAME, GAME_STATE.LEVEL_SELECTOR, GAME_STATE.COINSHOP, GAME_STATE.RACE_FINISH_OFFERGUY, GAME_STATE.INGAME_OPTIONS }, GAME_STATE.NONE));
            NavigationDictionary.Add(GAME_STATE.INGAME_OPTIONS, new NavigationStep(GAME_STATE.INGAME_OPTIONS, new GAME_STATE[] { GAME_STATE.PAUSE }, GAME_STATE.PAUSE));
            NavigationDictionary.Add(GAME_STATE.INGAME_TUTORIAL, new NavigationStep(GAME_STATE.INGAME_TUTORIAL, new GAME_STATE[] { GAME_STATE.INGAME }, GAME_STATE.INGAME));
            NavigationDictionary.Add(GAME_STATE.RACE_FINISH_OFFERGUY, new NavigationStep(GAME_STATE.RACE_FINISH_OFFERGUY, new GAME_STATE[] { GAME_STATE.INGAME, GAME_STATE.MAINMENU, GAME_STATE.LEVEL_SELECTOR, GAME_STATE.COINSHOP, GAME_STATE.INGAME_TUTORIAL, GAME_STATE.RACE_FINISH_COINSHOP, GAME_STATE.LEVEL_SELECTOR }, GAME_STATE.NONE));
            NavigationDictionary.Add(GAME_STATE.RACE_FINISH_COINSHOP, new NavigationStep(GAME_STATE.RACE_FINISH_COINSHOP, new GAME_STATE[] { GAME_STATE.RACE_FINISH_OFFERGUY }, GAME_STATE.NONE));
        }

        
        
        /// <summary>
        /// Filled once by the static constructor and only read afterwards; looking up a state that
        /// has no entry throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<GAME_STATE, NavigationStep> NavigationDictionary;

        public static GAME_STATE LastState
        {
            get
            {
                return mLastGameSate;
            }
        }

        public static GAME_STATE CurrentState
        {
            get 
            {
                return mCurrentGameState;
            }

            set
            {
                // Records the old state even when the same value is assigned again, so LastState
                // then equals CurrentState.
                mLastGameSate = mCurrentGameState;
                mCurrentGameState = value;
                // The setter skips the table check entirely; only the ad request depends on
                // whether the value actually changed.
                if (mLastGameSate != mCurrentGameState)
                {
                    gMain.ShowInterstitial();
                }
            }
        }

        public static GAME_STATE[] NextStates
        {
            get
            {
                return NavigationDictionary[mCurrentGameState].nextState;
            }
        }

        public static GAME_STATE PervState
        {
            get
            {
                return NavigationDictionary[mCurrentGameState].pervState;
            }
        }


        /// <summary>
        /// Moves to nextState if the table allows it, but unlike SetGameState it leaves LastState
        /// untouched. LastState therefore keeps the state from before the last SetGameState call or
        /// CurrentState assignment. Forward targets are checked first, then the back state; when
        /// neither matches it returns false and changes nothing.
        /// </summary>
        public static bool SetGameStateOnly(GAME_STATE nextState)
        {
            foreach (GAME_STATE state in NavigationDictionary[mCurrentGameState].nextState)
            {
                if (state == nextState)
                {
                    // A listed target equal to the current state (COINSHOP lists itself) is
                    // accepted without asking for an ad.
                    if (mCurrentGameState != nextState)
                    {
                        gMain.ShowInterstitial();
                    }

                    mCurrentGameState = nextState;
                    return true;
                }
            }

            // The back state is accepted even when the forward list lacks it; for example, from
            // INGAME a call with NONE succeeds here because INGAME's back state is NONE.
            if (NavigationDictionary[CurrentState].pervState == nextState)
            {
                if (mCurrentGameState != nextState)
                {
                    gMain.ShowInterstitial();
                }

                mCurrentGameState = nextState;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same checks, in the same order, as SetGameStateOnly, but saves the state being
        /// left into LastState. Example: from PAUSE, SetGameState(INGAME_OPTIONS) returns true,
        /// leaving LastState as PAUSE and CurrentState as INGAME_OPTIONS; SetGameState(MAINMENU)
        /// from PAUSE returns false, because MAINMENU is neither listed nor the back state (NONE).
        /// </summary>
        public static bool SetGameState(GAME_STATE nextState)
        {
            foreach (GAME_STATE state in NavigationDictionary[mCurrentGameState].nextState)
            {
                if (state == nextState)
                {
                    if (mCurrentGameState != nextState)
                    {
                        gMain.ShowInterstitial();
                    }

                    // Assigned before the switch so that it holds the state being left.
                    mLastGameSate = mCurrentGameState;
                    mCurrentGameState = nextState;
                    return true;
                }
            }

            if (NavigationDictionary[CurrentState].pervState == nextState)
            {
                if (mCurrentGameState != nextState)
                {
                    gMain.ShowInterstitial();
                }

                mLastGameSate = mCurrentGameState;
                mCurrentGameState = nextState;
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for gameplay itself and for the tutorial, pause and the three race-finish screens.
        /// INGAME_OPTIONS is not in the list, so it counts as outside game mode.
        /// </summary>
        public static bool IsInGameMode()
        {
            if (CurrentState == GAME_STATE.INGAME_TUTORIAL || CurrentState == GAME_STATE.RACE_FINISH || CurrentState == GAME_STATE.RACE_FINISH_COINSHOP || CurrentState == GAME_STATE.RACE_FINISH_OFFERGUY || CurrentState == GAME_STATE.INGAME || CurrentState == GAME_STATE.PAUSE)
            {
                return true;
            }

            return false;
        }
    }
}
