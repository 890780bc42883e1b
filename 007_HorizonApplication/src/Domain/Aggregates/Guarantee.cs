/*
 * A guarantee with a Guid key from Entity. It holds a serial linked to entrance, entrance document
 * and user ids, registration and expiry times with their UTC offsets, the user's name and contact
 * fields, and an integer registration type.
 */
namespace Api.Horizon.Domain.Aggregates
{
    public class Guarantee : Entity<Guid>
    {
        public string? Serial { get; set; }

        public int EntranceId { get; set; }

        public int EntranceDocId { get; set; }

        public int UserId { get; set; }

        public DateTimeOffset RegisterDate { get; set; }

        public DateTimeOffset ExpireDate { get; set; }

        public string? UserFirstName { get; set; }

        public string? UserLastName { get; set; }

        public string? PhoneNumber { get; set; }

        public string? Email { get; set; }

        public int RegisterationType { get; set; }

        // A registered guarantee is active; IsSerialRegistered counts only active ones.
        public bool IsActive { get; set; } = true;
    }
}
