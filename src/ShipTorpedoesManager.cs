/// <summary>
/// Holds a ship's active torpedo spread type.
/// </summary>
public class ShipTorpedoesManager {

    private TorpedoSpreadType mActiveSpreadType;

    public void SetActiveSpreadType(TorpedoSpreadType spreadType) {
        mActiveSpreadType = spreadType;
    }

    public TorpedoSpreadType ActiveSpreadType() {
        return mActiveSpreadType;
    }

}
