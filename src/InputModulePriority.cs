/// <summary>
/// Input module kinds in a fixed order, from None at 0 to RoomEditorWorkspace at 18. Because the
/// type is named as a priority, moving a member changes its integer value.
/// </summary>
public enum InputModulePriority
{
    None,
    BeautyDrag,
    StrengthClick,
    SpeedFloatyClick,
    SpeedGameStartClick,
    RegularGoto,
    SelectEntity,
    SelectPersonalTrainer,
    UseEntity,
    SelectRegular,
    CollectCoins,
    SpeedUpUsage,
    CameraDrag,
    PickUpEntity,
    ObjectDrag,
    CameraZoom,
    CameraRotate,
    InputCleanup,
    RoomEditorWorkspace
}
