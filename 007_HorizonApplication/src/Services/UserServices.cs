/*
 * Builds a user name and a random password from guarantee request data and returns them in a
 * CreatedUserModel, where a negative Id marks failure.
 */
using HorizonApplication.Models;
using HorizonApplication.Statics;
using HorizonApplication.Utilities;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using static HorizonApplication.Models.InfrastructureModels;

namespace HorizonApplication.Services
{
    public class UserServices
    {
        public int GetUserIdWithUserName() 
        {
            return 1;
        }

        public async Task<CreatedUserModel> CreateUserAsync(CreateGuaranteeDTO guarantee)
        {
            var createdUser = new CreatedUserModel();

            try
            {
                //Create model

                createdUser.UserName = guarantee.Email.Split('@')[0];
                // The password is the first letter of each name, 16 random token characters and a
                // number from 1000 to 9998 (GetInt32's upper bound is exclusive), 22 characters in
                // all. A null Email, or a null or empty first or last name, throws and ends with
                // Id -100.
                createdUser.Password = guarantee.FirstName.Substring(0,1) + guarantee.LastName.Substring(0, 1) + CreateRandomToken(16) + RandomNumberGenerator.GetInt32(1000, 9999).ToString();

                createdUser.Id = 0;
                //if wordpress create user failed or user exists

                if (createdUser.Id < 0)
                {
                    createdUser.Id = -1;
                }

            }
            catch (Exception exp)
            {
                Log.Error(exp.ToString());
                createdUser.Id = -100;
            }

            return createdUser;
        }

        private static string CreateRandomToken(int length)
        {
            // The character set leaves out I, O, l, 0 and 1, and each character is drawn with the
            // cryptographic random generator.
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789";
            var result = new char[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = chars[RandomNumberGenerator.GetInt32(chars.Length)];
            }
            return new string(result);
        }
    }
}
