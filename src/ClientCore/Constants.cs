namespace ClientCore
{
    // Game-wide constants and tuning values read across the game.
    public static class Constants
    {
        // start
        // Called once by ClientManager after the tables are loaded; every value here is fixed in code, so there is nothing to set.
        public static void Init() { }
        // match3
        // Board: world units per cell, the fly-path bend, and the board's world offset (lowered when tap ports exist).
        public static float gap = 1f;
        public static float gapoffest = 2f;
        public static UnityEngine.Vector3 boardOffset = new UnityEngine.Vector3(-5.5f, -4.5f, 0f);
        public static Point[] direction_offset = { new Point(0, 1), new Point(1, 0), new Point(0, -1), new Point(-1, 0) };
        public static int[] gridBottomBlankOffset = { -1, 0, 1 };   // slot 1 is straight down

        // Drop and timing (seconds; drop speed in world units per second, accelerate added per update).
        public static float pieceDropSpeed = 8f;   // set from LevelEffectTable row 1
        public static float pieceDropAccelerate = 0.4f;
        public static float pieceDropTime = 0.2f;
        public static float pieceDisappearTime = 0.2f;
        public static float specialPieceDisappearTime = 0.3f;
        public static float fishFlyTime = 0.8f;
        public static float conveyorMoveTime = 0.3f;
        public static int pieceDropType = PieceDropType.RANDOM;

        // Scores.
        public static int score_normal_piece = 20;
        public static int score_special_striped = 120;
        public static int score_special_wrapped = 120;
        public static int score_special_xshape = 120;
        public static int score_special_fish = 100;
        public static int score_special_bomb = 200;
        public static int score_special_coloring = 200;
        public static int score_combian_striped_striped = 300;
        public static int score_combian_striped_wrapped = 400;
        public static int score_combian_striped_xshape = 400;
        public static int score_combian_striped_bomb = 500;
        public static int score_combian_striped_coloring = 500;
        public static int score_combian_wrapped_wrapped = 500;
        public static int score_combian_wrapped_bomb = 600;
        public static int score_combian_wrapped_coloring = 600;
        public static int score_combian_xshape_wrapped = 500;
        public static int score_combian_xshape_xshape = 500;
        public static int score_combian_xshape_bomb = 600;
        public static int score_combian_xshape_coloring = 600;
        public static int score_combian_fish_bomb = 500;
        public static int score_combian_fish_coloring = 500;
        public static int score_combian_bomb_bomb = 1000;
        public static int score_combian_bomb_coloring = 800;
        public static int score_obstacle_per_hp = 20;
        public static int[] score_obstacle = { 20, 40, 60, 80, 100 };   // by hp-1
        public static int score_bear_per_piece = 50;
        public static int score_collect_drop_out = 1000;
        public static int score_bonus_step = 300;

        // Piece names. normal_colors is the editor order (PieceTable ids 1-6); special_pieces: index+10 is the
        // type of rainbow and the four bombs; "random" lets "random"/"random_N" cells be created.
        public static string[] normal_colors = { "blue", "green", "orange", "purple", "red", "yellow" };
        public static string[] normal_colors_map = { "blue", "green", "orange", "purple", "red", "yellow" };
        public static string[] normal_colors_in_effects = { "", "blue", "green", "orange", "purple", "red", "yellow" };   // by type
        public static string[] NormalCrushEffects = { "E_xiaochu_blue", "E_xiaochu_green", "E_xiaochu_orange", "E_xiaochu_purple", "E_xiaochu_red", "E_xiaochu_yellow" };
        public static string[] hengxiao_effects = { "E_hengxiao_1", "E_hengxiao_2", "E_hengxiao_3", "E_hengxiao_4" };   // by bomb size
        public static string[] special_pieces = { "rainbow", "Little", "Small", "Middle", "Large", "bomb", "striped", "fish", "wrapped", "xshape", "coloring", "digitalBomb", "crystalBall", "random" };
        public static string[] special_bombs = { "striped", "Little", "Small", "Middle", "Large" };
        public static string[] bonus_special_pieces = { "Little", "Small", "Middle" };
        public static string[] special_piece_name = { "rainbow", "bomb", "striped", "fish", "wrapped", "xshape", "coloring" };
        public static string[] obstacle_pieces = { "cupcake", "ice", "cake", "wifi", "lock", "chess", "jam", "stream", "strawberry", "biscuits", "collect", "blackchoc", "shield", "tree", "coom", "yun", "zs4grid", "whitechoc", "zs", "flipdoor", "jellymachine", "bees", "popsicle", "honeyPot", "DaGongJi", "mouse", "gasfish" };
        public static string[] obstacle_need_compute = { "lock" };
        public static string[] obstacle_nochange = { "honeyPot", "gasfish" };
        public static string[] obstacle_moveable = { "chess", "collect", "wifi", "shield", "mouse", "gasfish", "honeyPot" };
        public static string[] obstacle_pieces_hide_special = { "lock", "coom", "bees", "cake" };
        public static string[] obstacle_switch_cannot_hit = { "lock", "cake", "coom", "bees", "cupcake", "blackchoc", "whitechoc", "strawberry", "yun", "tree", "jellymachine", "zs4grid", "DaGongJi", "popsicle", "flipdoor" };
        public static string[] obstacle_cross_cannot_hit = { "jellymachine", "DaGongJi" };
        public static string[] obstacle_hammer_cannot_hit = { "jellymachine", "DaGongJi" };
        public static string[] obstacle_canEliminate = { "ice", "biscuits", "cupcake", "blackchoc", "whitechoc", "strawberry", "cake", "lock" };
        public static string[] obstacle_target_shrink = { "mouse_1", "wifi_1", "gasfish_1", "chess_1" };
        public static string[] obstacle_pieces_need_underline_in_prepare_ui = { "ice", "biscuits", "stream" };
        public static string[] fish_search_bottom_obstacle = { "ice", "biscuits" };
        public static string[] piece_CanhoneyPot = { "normal" };
        public static string[] obstacle_NoMoveName = { "lock", "cake", "coom", "bees", "blackchoc", "whitechoc", "cupcake", "strawberry", "yun", "tree", "jellymachine", "zs4grid", "DaGongJi" };
        public static string[] obstacle_bottomPiece = { "ice_1", "biscuits_1", "stream" };
        public static string[] obstacle_middlePiece = { "cupcake_1", "blackchoc_1", "whitechoc_1", "strawberry_1", "shield_1", "yun_1", "wifi_1" };
        public static string[] obstacle_topPiece = { "lock_1", "cake_1", "coom_1", "bees_1" };
        // Drop candidates: the six colours first, then obstacles a level may drop (PieceTable/ObstacleTable prefab names).
        public static string[] piece_controls = { "blue", "green", "orange", "purple", "red", "yellow", "chess_1", "wifi_1", "mouse_1", "gasfish_1" };
        public static float[] difficult_rate = { 0f, 0.1f, 0.2f, 0.3f };
        // ui-meta
        public const int RATE_LEVEL_DURATION = 10;          // levels between two rate-us prompts
        public const int FoodOpenLevel = 30;                // gourmet festival opens above this level
        public const int GourmetMachineOpenLevel = 25;      // gourmet machine opens above this level
        public const int JuiceOpenLevel = 40;               // juice festival opens from this level
        public const int juice_collect_count = 30;          // juices to collect for the festival reward
        public static readonly float[] juice_open_rate = { 0f, 0.3f, 0.5f, 0.8f };   // by days since the last festival (2, 3, 4+ -> 3)
        // windows that play no click sound when shown or hidden
        public static readonly string[] No_Sound_Box = { "BackgroundMask", "MainPanel", "GamePanel", "Loading", "BeginGame", "GuideTip", "NewbieGuide",
            "BlackBar", "BlackScreen", "CgLooding", "DialogBubble", "TiShiFanKui", "HoldBar", "SkipCutScene", "AfterUI" };
        // popups the back key does not close (they end through their own buttons)
        public static readonly string[] canCloseWindow = { "MainPanel", "GamePanel", "GameVictory", "GetReward", "GetProfits", "ComeUPName", "ComeUPDogName",
            "UpdateGame", "RecoverPrize", "HoldBar", "DialogBox", "DialogBoxStart", "TakePhoto", "ShowFoods", "Story_Letter", "CollectingBox", "BuyTaskBox", "NewDayUI" };
        // hall
        public const float HALF_PI = (float)(System.Math.PI / 2);   // quarter turn, MapCamera's view ease curves
        // services
        public const string PLATFORM_SHOTCUT = "gp";        // store code sent (and signed) with every server request
        // editor
    }
}
