/*
 * Request naming a player inventory entry to rebirth, together with a rebirth level cap.
 */
namespace FOX3api
{
    public class CandyRebirthInDto : BaseInputDto
    {
        public int targetPlayerInventoryId { get; set; }
        public int rebirthLvCap { get; set; }
    }
}
