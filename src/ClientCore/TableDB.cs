/*
 * Holds every client data table as a field on one lazily created singleton and fills the tables
 * from text files under PathUtils.ClientTableWWWPath. Each Table object is built empty when the
 * singleton is first constructed. LoadTables or LoadAudioTable later calls Load on it with a file
 * name joined to that path by PathUtils.CombinePath. Game code then reads rows through
 * TSingleton<TableDB>.Singleton, as the cutscene integer event does with Characters, so a lookup
 * depends on the matching Load having run first.
 */
namespace ClientCore
{
    public class TableDB : TSingleton<TableDB>
    {
        /// <summary>
        /// Kept private and parameterless because TSingleton looks only among non-public instance
        /// constructors and throws if none matches; it also stops other code from making a second
        /// TableDB.
        /// </summary>
        private TableDB()
        {

        }

        /// <summary>
        /// Loads only the six audio tables. LoadTables does not call this method, so code that
        /// needs audio data must call it separately.
        /// </summary>
        public void LoadAudioTable()
        {
            string _strConfigPath = PathUtils.ClientTableWWWPath;
            this.AudioEventTable.Load(PathUtils.CombinePath(_strConfigPath, "AudioEvent.txt"));
            this.AudioActionTable.Load(PathUtils.CombinePath(_strConfigPath, "AudioAction.txt"));
            this.AudioDefineTable.Load(PathUtils.CombinePath(_strConfigPath, "AudioDefine.txt"));
            // The audio file rows come from AudioFile_CN.txt, the only audio file here with a
            // suffix; using a different file means changing this path.
            this.AudioFileTable.Load(PathUtils.CombinePath(_strConfigPath, "AudioFile_CN.txt"));
            this.AudioBusTable.Load(PathUtils.CombinePath(_strConfigPath, "AudioBus.txt"));
            this.AudioGlobalTable.Load(PathUtils.CombinePath(_strConfigPath, "AudioGlobal.txt"));
        }

        /// <summary>
        /// Private loader reached only through LoadTables. Each line pairs one field with one file,
        /// and the names do not always line up, e.g. BubblePic reads 2DBubblePic.txt and
        /// StoryPointExtraTable reads StoryPoint_Extra.txt.
        /// </summary>
        void _LoadClientTablePath()
        {
            string _strConfigPath = PathUtils.ClientTableWWWPath;		
			this.GameCofnigTable.Load(PathUtils.CombinePath(_strConfigPath, "GameConfig.txt"));
            this.SceneConfigTable.Load(PathUtils.CombinePath(_strConfigPath, "Scene.txt"));
            this.UIConfigTable.Load(PathUtils.CombinePath(_strConfigPath, "UIConfig.txt"));
            // ItemTable here and ItemsTable below are separate tables with different row types,
            // read from Item_CN.txt and Items.txt.
            this.ItemTable.Load(PathUtils.CombinePath(_strConfigPath, "Item_CN.txt"));
            this.PieceTable.Load(PathUtils.CombinePath(_strConfigPath, "Piece.txt"));
            this.PieceEffctTable.Load(PathUtils.CombinePath(_strConfigPath, "PieceEffect.txt"));
            this.ObstacleTable.Load(PathUtils.CombinePath(_strConfigPath, "Obstacle.txt"));
            this.GoodsTable.Load(PathUtils.CombinePath(_strConfigPath, "Goods.txt"));
            this.PiggyTable.Load(PathUtils.CombinePath(_strConfigPath, "Piggy.txt"));
            // levelgold.txt, shop.txt and story_redress.txt are written in lower case; on a
            // case-sensitive file system the file on disk must match that spelling exactly.
            this.LevelGoldTable.Load(PathUtils.CombinePath(_strConfigPath, "levelgold.txt"));
            this.ShopTable.Load(PathUtils.CombinePath(_strConfigPath, "shop.txt"));
            this.ItemsTable.Load(PathUtils.CombinePath(_strConfigPath, "Items.txt"));
            this.StoryPointTable.Load(PathUtils.CombinePath(_strConfigPath, "StoryPoint.txt"));
            this.CharactersDialogTable.Load(PathUtils.CombinePath(_strConfigPath, "CharactersDialog.txt"));
            this.CharactersInfoTable.Load(PathUtils.CombinePath(_strConfigPath, "CharactersInfo.txt"));
            this.LoadingTable.Load(PathUtils.CombinePath(_strConfigPath, "LoadingConfig.txt"));
            this.ActivityTable.Load(PathUtils.CombinePath(_strConfigPath, "Activity.txt"));
            this.NewbieGuideTable.Load(PathUtils.CombinePath(_strConfigPath, "NewbieGuide.txt"));
            this.StoryPointDialog.Load(PathUtils.CombinePath(_strConfigPath, "StoryPointDialog.txt"));
            // SetIntegerAnimatorEvent indexes this table with a MapObject instanceId to build an
            // Animator parameter name, so that event needs this load to have run.
            this.Characters.Load(PathUtils.CombinePath(_strConfigPath, "Characters.txt"));
            this.LevelDifficultTable.Load(PathUtils.CombinePath(_strConfigPath, "LevelDifficult.txt"));
            this.DifficultControl.Load(PathUtils.CombinePath(_strConfigPath, "DifficultControl.txt"));
            this.NormalItemTable.Load(PathUtils.CombinePath(_strConfigPath, "NormalItem.txt"));
            this.PlayerMovePath.Load(PathUtils.CombinePath(_strConfigPath, "PlayerMovePath.txt"));
            this.DailyRewardTable.Load(PathUtils.CombinePath(_strConfigPath, "DailyReward.txt"));
            this.FoodsTable.Load(PathUtils.CombinePath(_strConfigPath, "Foods.txt"));
            this.StepTable.Load(PathUtils.CombinePath(_strConfigPath, "Step.txt"));
            this.SoundFileTable.Load(PathUtils.CombinePath(_strConfigPath, "SoundFile.txt"));
            // The IAPTable field is filled from GameIAP.txt.
            this.IAPTable.Load(PathUtils.CombinePath(_strConfigPath, "GameIAP.txt"));
            this.RewardImageTable.Load(PathUtils.CombinePath(_strConfigPath, "RewardImage.txt"));
            this.RestaurantProfitTable.Load(PathUtils.CombinePath(_strConfigPath, "RestaurantProfit.txt"));
            this.GourmetMachineTable.Load(PathUtils.CombinePath(_strConfigPath, "GourmetMachine.txt"));
            this.AdTable.Load(PathUtils.CombinePath(_strConfigPath, "Ad.txt"));
            this.BuyStepPrice.Load(PathUtils.CombinePath(_strConfigPath, "BuyStepPrice.txt"));
            this.fbUITable.Load(PathUtils.CombinePath(_strConfigPath, "fbUI.txt"));
            this.CollectingBox.Load(PathUtils.CombinePath(_strConfigPath, "CollectingBox.txt"));
            this.RandomAction.Load(PathUtils.CombinePath(_strConfigPath, "RandomAction.txt"));
            this.LevelEffectTable.Load(PathUtils.CombinePath(_strConfigPath, "LevelEffect.txt"));
            this.BubblePic.Load(PathUtils.CombinePath(_strConfigPath, "2DBubblePic.txt"));
            this.StoryPointExtraTable.Load(PathUtils.CombinePath(_strConfigPath, "StoryPoint_Extra.txt"));
            this.StoryRedress.Load(PathUtils.CombinePath(_strConfigPath, "story_redress.txt"));

        }


        /// <summary>
        /// Public entry point for the general tables. It forwards to the private loader and leaves
        /// the audio tables untouched. Calling it again calls Load on the same Table objects rather
        /// than on new ones.
        /// </summary>
        public void LoadTables()
        {
            _LoadClientTablePath();
        }


        /// <summary>
        /// Every table is created when its field is initialised, before any Load, so these fields
        /// start non-null. They are public and writable, so other code can replace a table object.
        /// </summary>
        public Table<TableAudioAction> AudioActionTable = new Table<TableAudioAction>();
        public Table<TableAudioBus> AudioBusTable = new Table<TableAudioBus>();
        public Table<TableAudioDefine> AudioDefineTable = new Table<TableAudioDefine>();
        public Table<TableAudioEvent> AudioEventTable = new Table<TableAudioEvent>();
        public Table<TableAudioFile> AudioFileTable = new Table<TableAudioFile>();
        public Table<TableAudioGlobal> AudioGlobalTable = new Table<TableAudioGlobal>();
        public Table<TablePiece> PieceTable = new Table<TablePiece>();
        public Table<TablePieceEffect> PieceEffctTable = new Table<TablePieceEffect>();
        public Table<TableObstacle> ObstacleTable = new Table<TableObstacle>();
        public Table<TableRowLoading> LoadingTable = new Table<TableRowLoading>();
        public Table<TableRowSceneConfig> SceneConfigTable = new Table<TableRowSceneConfig>();
        public Table<TableRowUIConfig> UIConfigTable = new Table<TableRowUIConfig>();
        /// <summary>
        /// GameCofnigTable is the field that LoadTables fills from GameConfig.txt.
        /// </summary>
        public Table<TableGameConfig> GameCofnigTable = new Table<TableGameConfig>();
        public Table<TableItem> ItemTable = new Table<TableItem>();
        public Table<TableLevelGold> LevelGoldTable = new Table<TableLevelGold>();
        public Table<TableGoods> GoodsTable = new Table<TableGoods>();
        public Table<TablePiggy> PiggyTable = new Table<TablePiggy>();
        public Table<TableShop> ShopTable = new Table<TableShop>();
        public Table<TableItems> ItemsTable = new Table<TableItems>();
        public Table<TableStoryPoint> StoryPointTable = new Table<TableStoryPoint>();
        public Table<TableStoryPoint_Extra> StoryPointExtraTable = new Table<TableStoryPoint_Extra>();
        public Table<TableCharactersDialog> CharactersDialogTable = new Table<TableCharactersDialog>();
        public Table<TableCharactersInfo> CharactersInfoTable = new Table<TableCharactersInfo>();
        public Table<TableActivity> ActivityTable = new Table<TableActivity>();
        public Table<TableNewbieGuide> NewbieGuideTable = new Table<TableNewbieGuide>();
        public Table<TableStoryPointDialog> StoryPointDialog = new Table<TableStoryPointDialog>();
        /// <summary>
        /// Holds TableCharacters rows, which the cutscene integer event looks up by MapObject
        /// instanceId.
        /// </summary>
        public Table<TableCharacters> Characters = new Table<TableCharacters>();
        public Table<TableLevelDifficult> LevelDifficultTable = new Table<TableLevelDifficult>();
        public Table<TableDifficultControl> DifficultControl = new Table<TableDifficultControl>();
        public Table<TableNormalItem> NormalItemTable = new Table<TableNormalItem>();
        public Table<TablePlayerMovePath> PlayerMovePath = new Table<TablePlayerMovePath>();
        public Table<TableDailyReward> DailyRewardTable = new Table<TableDailyReward>();
        public Table<TableFoods> FoodsTable = new Table<TableFoods>();
        public Table<TableStep> StepTable = new Table<TableStep>();
        public Table<TableSoundFile> SoundFileTable = new Table<TableSoundFile>();
        public Table<TableIAP> IAPTable = new Table<TableIAP>();
        public Table<TableRewardImage> RewardImageTable = new Table<TableRewardImage>();
        public Table<TableRestaurantProfit> RestaurantProfitTable = new Table<TableRestaurantProfit>();
        public Table<TableGourmetMachine> GourmetMachineTable = new Table<TableGourmetMachine>();
        public Table<TableAd> AdTable = new Table<TableAd>();
        public Table<TableBuyStepPrice> BuyStepPrice = new Table<TableBuyStepPrice>();
        public Table<TableFBUI> fbUITable = new Table<TableFBUI>();
        public Table<TableCollectingBox> CollectingBox = new Table<TableCollectingBox>();
        public Table<TableRandomAction> RandomAction = new Table<TableRandomAction>();
        public Table<TableLevelEffect> LevelEffectTable = new Table<TableLevelEffect>();
        public Table<Table2DBubblePic> BubblePic = new Table<Table2DBubblePic>();
        public Table<TableStoryRedress> StoryRedress = new Table<TableStoryRedress>();
    }
}
