/*
 * Extends the generic repository for Guarantee with one async registration call that takes a DTO.
 */
using Api.Horizon.Domain.Aggregates;
using HorizonApplication.Models;

namespace HorizonApplication.Repositories
{
    public interface IGuaranteesRepository : IRepository<Guarantee>
    {
        Task<CreateGuaranteeResult> RegisterGuaranteeAsync(CreateGuaranteeDTO guarantee);
    }
}
