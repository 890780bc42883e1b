/*
 * Carries guarantee registration data. CreateGuaranteeDTO is the incoming request that
 * RegisterGuaranteeAsync reads. CreateGuaranteeResult is its reply: errorCode keeps its default 0
 * on success, and only then are id, userId and expireDate filled.
 */
using System;

namespace HorizonApplication.Models
{
    public class CreateGuaranteeDTO
    {
        public Guid Id { get; set; }

        public int UserId { get; set; }

        public string? FirstName { get; set; }

        public string? LastName { get; set; }

        public string? Email { get; set; }

        public string? PhoneNumber { get; set; }

        public string? Serial { get; set; }

        public DateTimeOffset? RegisterDate { get; set; }

        public DateTimeOffset? ExpireDate { get; set; }

        public int RegisterationType { get; set; }
    }


    public class CreateGuaranteeResult
    {
        public int errorCode { get; set; }

        public Guid? id { get; set; }

        public int? userId { get; set; }

        public DateTimeOffset? expireDate { get; set; }
    }

}
