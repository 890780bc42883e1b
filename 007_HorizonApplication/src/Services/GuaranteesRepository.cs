/*
 * Registers product guarantees against serial numbers on top of the generic Repository.
 * RegisterGuaranteeAsync runs its checks in order: serial prefix, no active registration for the
 * serial, then a remote entrance lookup through WebRequestMethods. The first failing check returns
 * a negative errorCode, and nothing is stored. On success it fills a Guarantee from the request
 * and the lookup, saves it through Add, and returns its id, user and expiry date.
 */
using HorizonApplication.Data;
using HorizonApplication.Models;
using HorizonApplication.Repositories;
using HorizonApplication.Utilities;
using Api.Horizon.Domain.Aggregates;
using Serilog;
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace HorizonApplication.Services
{
    public class GuaranteesRepository : Repository<Guarantee>, IGuaranteesRepository
    {
        public GuaranteesRepository(HorizonDBContext context) : base(context)
        {

        }

        /// <summary>
        /// Builds its own HorizonDBContext because the base parameterless constructor leaves
        /// context and dbSet unset, and Add and Find need both.
        /// </summary>
        public GuaranteesRepository()
        {
            context = new HorizonDBContext();
            dbSet = context.Set<Guarantee>();
        }

        /// <summary>
        /// Error codes: -18 for a bad serial prefix, -20 for a serial that is already active, -16
        /// when the entrance lookup fails and -14 when saving fails.
        /// </summary>
        public async Task<CreateGuaranteeResult> RegisterGuaranteeAsync(CreateGuaranteeDTO guarantee)
        {
            var guaranteeToAdd = new Guarantee();
            var result = new CreateGuaranteeResult();

            int userId = 1;

            if (userId < 0)
            {
                var userServices = new UserServices();
                var createdUser = await userServices.CreateUserAsync(guarantee);

                if (createdUser.Id < 0)
                {
                    Log.Error("Could not create user in wordpress. \n Data : " + JsonConvert.SerializeObject(guarantee));
                    result.errorCode = -15;
                    return result;
                }
                userId = createdUser.Id;
            }

            //Check serial validity
            if (!IsSerialValid(guarantee.Serial))
            {
                result.errorCode = -18;
                return result;
            }

            //check if serial is already registered
            if (IsSerialRegistered(guarantee.Serial))
            {
                result.errorCode = -20;
                return result;
            }

            //Get Serial Entrance Info
            var serialEntranceInfo = GetSerialEntranceInfo(guarantee.Serial).GetAwaiter().GetResult();
            // A negative entranceId covers both lookup failures, -3 for an unreadable reply and
            // -100 for an exception, so both map to -16.
            if (serialEntranceInfo.entranceId < 0)
            {
                result.errorCode = -16;
                return result;
            }

            //set entrance info
            guaranteeToAdd.Serial = guarantee.Serial;
            guaranteeToAdd.EntranceId = serialEntranceInfo.entranceId;
            guaranteeToAdd.EntranceDocId = serialEntranceInfo.entranceDocId;

            //set user registeration info
            guaranteeToAdd.UserId = userId;
            // Registration time comes from the server clock, with the server's local offset.
            guaranteeToAdd.RegisterDate = DateTimeOffset.Now;
            guaranteeToAdd.UserFirstName = guarantee.FirstName;
            guaranteeToAdd.UserLastName = guarantee.LastName;
            guaranteeToAdd.PhoneNumber = guarantee.PhoneNumber;
            guaranteeToAdd.Email = guarantee.Email;
            // Expiry is always two calendar years after the registration moment, with the same
            // offset.
            guaranteeToAdd.ExpireDate = guaranteeToAdd.RegisterDate.AddYears(2);

            guaranteeToAdd.RegisterationType = guarantee.RegisterationType;

            //Add Guarantee Information
            if (Add(guaranteeToAdd) != null)
            {
                result.id = guaranteeToAdd.Id;
                result.expireDate = guaranteeToAdd.ExpireDate;
                result.userId = guaranteeToAdd.UserId;
                return result;
            }

            result.errorCode = -14;
            return result;
        }

        /// <summary>
        /// Counts only guarantees with IsActive true, so a serial whose earlier guarantees are all
        /// inactive can be registered again.
        /// </summary>
        public bool IsSerialRegistered(string serial)
        {
            int count = Find(guarantee => guarantee.Serial == serial && guarantee.IsActive == true).Count;

            return count > 0;
        }

        /// <summary>
        /// Posts the serial as JSON to Horizon/GetSerialEntranceInfo on the host named by
        /// HORIZON_ENTRANCE_URL, falls back to a fixed host when that variable is unset, and
        /// converts the reply with ObjectToType.
        /// </summary>
        public async Task<MiniSerialEntranceInfo> GetSerialEntranceInfo(string serial)
        {
            var infoResult = new MiniSerialEntranceInfo();

            try
            {
                var serialModel = new SerialModel(serial);
                var infoResultStr = await WebRequestMethods.PostRequest("Horizon/GetSerialEntranceInfo",
                                            JsonConvert.SerializeObject(serialModel),
                                            baseUrl: Environment.GetEnvironmentVariable("HORIZON_ENTRANCE_URL") ?? @"http://192.168.1.3:8009");

                // A failed post yields the integer -1 instead of a body string. ObjectToType
                // serializes that value first, and when the conversion throws it returns false,
                // which gives the -3 result.
                if (WebRequestMethods.ObjectToType(infoResultStr, ref infoResult))
                {
                    return infoResult;
                }

                return new MiniSerialEntranceInfo
                {
                    entranceId = -3,
                    entranceDocId = -3,
                };
            }
            catch (Exception exp)
            {
                // Reached for errors thrown outside the helpers' own handlers, such as an invalid
                // base URL, because PostRequest builds its Uri before it enters its try block.
                Log.Error(exp.ToString());
                return new MiniSerialEntranceInfo()
                {
                    entranceId = -100,
                    entranceDocId = -100
                };
            }
        }

        /// <summary>
        /// Checks the prefix only, and the check is case-sensitive: M242X1 passes, while m242X1 and
        /// X1M242 fail.
        /// </summary>
        public bool IsSerialValid(string serial)
        {
            return serial.StartsWith("M242");
        }
    }
}
