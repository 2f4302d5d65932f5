/*
 * Drives one animated reward tile in a Flash-style UI. The constructor finds the tile's child
 * clips, loads its images, sets rarity frames and the amount text, and hooks frame scripts for
 * stopping and star VFX. Play starts the animation, with extra glow for epic and legendary.
 * InitForSequentialRewards raises SpawnNextReward at a rarity-specific end label so rewards can be
 * shown one after another. Taps raise OnModuleTapped with the reward id. Destroy unhooks the tap
 * and frame scripts and drops Module, after which members that use Module can't be called.
 */
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Controls.CS;

public class ItemModuleHelper
{
    /// <summary>
    /// Frame index of the Module timeline where SpawnStarVFX is attached and where SkipToVFX jumps
    /// to. Destroy removes the script at the same index.
    /// </summary>
    private const int StarVFXFrameNumber = 26;

    public event System.Action<string> OnModuleTapped;
    public event System.Action SpawnNextReward;

    public float X
    {
        get { return Module.X; }
        set { Module.X = value; }
    }

    public float Y
    {
        get { return Module.Y; }
        set { Module.Y = value; }
    }

    /// <summary>
    /// Measured from the SizeContainer child rather than from Module, so VFX children added to
    /// Module don't change the size used to centre them.
    /// </summary>
    public float Width
    {
        get { return ((DisplayObjectContainer)Module).GetChildByName("SizeContainer").Width; }
    }

    public float Height
    {
        get { return ((DisplayObjectContainer)Module).GetChildByName("SizeContainer").Height; }
    }

    public MovieClip Module { get; protected set; }
    public MovieClip NotificationMini { get; protected set; }
    public string RewardId { get; protected set; }

    CSTextfield AmountTF = null;

    string RarityString { get; set; }

    public ItemModuleHelper(MovieClip module, string rewardId, int itemAmount, bool firstTime, string imagePath, string rarityString, string backerImage, string tierImage, bool hasNotification)
    {
        RewardId = rewardId;
        RarityString = rarityString;
        Module = ((DisplayObjectContainer)module).GetChildByName<MovieClip>("Module");
        NotificationMini = Module.GetChildByName<MovieClip>("Notification");
        // The last frame stops the timeline, so the tile holds its end pose instead of looping.
        Module.AddFrameScript(Module.TotalFrames - 1, StopScript);
        Module.AddFrameScript(StarVFXFrameNumber, SpawnStarVFX);

        {
            MovieClip image = ((DisplayObjectContainer)Module.GetChildByName<MovieClip>("ImageContainer")).GetChildByName<MovieClip>("Image");
            if (UIUtils.LoadImageFromURI(imagePath, image, UIUtils.MovieClipScaleMode.ConstrainAll))
            {
                DisplayObject loadedImage = image.GetChildByName("LoadImageFromURI.Name");
                // When the image loads, its child is shifted up by its own height, so its bottom
                // edge sits on the Image clip's origin.
                loadedImage.Y = -loadedImage.Height;
            }
        }

        {
            MovieClip firstTimeRewardModule = Module.GetChildByName<MovieClip>("FirstTimeReward");
            firstTimeRewardModule.Visible = firstTime;
            firstTimeRewardModule.AddFrameScript(firstTimeRewardModule.TotalFrames - 1, StopScript);
        }

        if(string.IsNullOrEmpty(tierImage)) {
            ((DisplayObjectContainer)Module).GetChildByName("RarityTag").Visible = false;
        }
        else {
            UIUtils.LoadImageFromURI(tierImage, (DisplayObjectContainer)Module.GetChildByName<MovieClip>("RarityTag"), UIUtils.MovieClipScaleMode.ConstrainAll);
        }

        UIUtils.LoadImageFromURI(backerImage, (DisplayObjectContainer)Module.GetChildByName<MovieClip>("BackerImage"), UIUtils.MovieClipScaleMode.ConstrainAll);

        // Only the local parameter is replaced; RarityString keeps the value passed in. An empty
        // rarity therefore shows the none frames but gets no star or glow VFX from the switches in
        // SpawnStarVFX and Play.
        if (string.IsNullOrEmpty(rarityString))
        {
            rarityString = "none";
        }

        Module.GetChildByName<MovieClip>("GlowImage").GotoAndStop(rarityString);
        Module.GetChildByName<MovieClip>("ImpactRing1").GotoAndStop(rarityString);
        Module.GetChildByName<MovieClip>("ImpactRing2").GotoAndStop(rarityString);
        Module.GetChildByName<MovieClip>("ImpactRing3").GotoAndStop(rarityString);

        AmountTF = CSTextfield.Wrap(Module.GetChildByName<MovieClip>("AmountTF")?.GetChildAt(0) as Ixtarex.Engine.UI.Flash.Text.Textfield);
        AmountTF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.BOTTOM;
        AmountTF.SetText(itemAmount.ToString());

        SetNotification(hasNotification);

        Module.TouchTap += Module_TouchTap;
    }

    public bool SkipToVFX()
    {
        // Jumps only forward. At frame 10 it goes to frame 26 and returns true; at frame 30 it
        // returns false and the timeline continues.
        if(Module.CurrentFrame < StarVFXFrameNumber)
        {
            Module.GotoAndPlay(StarVFXFrameNumber);
            return true;
        }
        return false;
    }

    public void InitForSequentialRewards()
    {
        // Epic and legendary keep their timeline and signal at the legendary_end label. Every
        // other rarity, including none, jumps to common_start and stops there, then signals at
        // common_end once played.
        switch (RarityString)
        {
            case "epic":
            case "legendary":
                Module.AddFrameScript("legendary_end", ShouldSpawnNextReward);
                break;

            default:
                Module.GotoAndStop("common_start");
                Module.AddFrameScript("common_end", ShouldSpawnNextReward);
                break;
        }
    }

    public void SetNotification(bool visible)
    {
        if(NotificationMini != null)
            NotificationMini.Visible = visible;
    }

    private void ShouldSpawnNextReward(MovieClip movie)
    {
        SpawnNextReward?.Invoke();
    }

    private void SpawnStarVFX(MovieClip movie)
    {
        // Only these four rarities get stars; any other rarity adds nothing. The effect is centred
        // on the SizeContainer box and has mouse input disabled, so it doesn't catch taps meant
        // for the tile.
        switch (RarityString)
        {
            case "epic":
            case "legendary":
            case "rare":
            case "uncommon":
            {
                CSBdaeDisplay display = new CSBdaeDisplay($"Templates/VFX/ui/vfx_gatcha_gear_glow04_stars_{RarityString}.tx")
                {
                    X = Width / 2,
                    Y = Height / 2,
                    UniformScale = 1500,
                    Loop = false,
                };
                display.MouseEnabled = display.MouseChildren = false;
                ((DisplayObjectContainer)movie).AddChild(display);
            }
            break;
        }
    }

    public void Destroy()
    {
        OnModuleTapped = null;

        if(Module != null)
        {
            Module.TouchTap -= Module_TouchTap;

            MovieClip firstTimeRewardModule = Module.GetChildByName<MovieClip>("FirstTimeReward");
            firstTimeRewardModule?.RemoveFrameScript(firstTimeRewardModule.TotalFrames - 1);
            
            // Removes the scripts the constructor added at the last frame and at
            // StarVFXFrameNumber. Module is then nulled, so X, Y, Width, Height, Play and
            // SkipToVFX can't be used afterwards.
            Module.RemoveFrameScript(Module.TotalFrames - 1);
            Module.RemoveFrameScript(StarVFXFrameNumber);

            Module = null;
        }
    }

    public void Play()
    {
        Module.Play();

        // Epic and legendary add a foreground glow, whose root object is turned -90 degrees about
        // X. They also add a background glow at child index 0, so it renders behind the tile's
        // contents.
        switch (RarityString)
        {
            case "epic":
            case "legendary":
            {
                CSBdaeDisplay display = new CSBdaeDisplay($"Templates/VFX/ui/vfx_gatcha_gear_glow01_{RarityString}.tx") { X = Width / 2, Y = Height / 2, UniformScale = 500, Loop = false };
                Module.AddChild(display);
                var ggo1 = display.FXGameObject.GetChildByName("root", false);
                if (ggo1 != null)
                {
                    ggo1.WorldRotation = Ixtarex.Engine.Quaternion.FromEulerDeg(new Ixtarex.Engine.Vector3(-90, 0, 0));
                }

                display = new CSBdaeDisplay($"Templates/VFX/ui/vfx_gatcha_gear_glow03_{RarityString}_bg.tx") { X = Width / 2, Y = Height / 2, UniformScale = 500, Loop = false };
                Module.AddChildAt(display, 0);
            }
            break;
        }


        GameSoundManager.Instance.PlaySound("play_ui_item_pop");
    }

    private void Module_TouchTap(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
    {
        GameSoundManager.Instance.PlaySound("play_menu_select");

        // Subscribers receive the reward id given to the constructor.
        OnModuleTapped?.Invoke(RewardId);
    }

    /// <summary>
    /// Frame-script callback that halts whichever clip it is attached to; used for the last frame
    /// of Module and of FirstTimeReward.
    /// </summary>
    public void StopScript(MovieClip movie)
    {
        movie.Stop();
    }
}
