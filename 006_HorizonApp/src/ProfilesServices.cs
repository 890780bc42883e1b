/*
 * Keeps an in-memory list of profiles holding brightness, contrast and red, green and blue values,
 * and saves it as JSON under the "Profiles" key of a ResX resource file next to a
 * "SelectedProfileId" entry. The constructor loads the list, and when the list is empty it seeds
 * the defaults and saves them. Lookups use the in-memory list, while CreateProfile, EditProfile
 * and SetSelectedProfile rewrite the whole file. A ResX writer replaces the file, so each rewrite
 * first reads back the stored selected Id, or writes the new one, so that both keys survive. Every
 * public operation collects errors into a list and returns the status ErrorLogger.LogError builds
 * from it, and system profiles cannot be edited or deleted.
 */
using System.Collections.Generic;
using System;
using System.Windows;
using System.Windows.Interop;
using Newtonsoft.Json;
using System.Resources;
using Horizon.App.Models.Display;
using LogHandler;
using System.Linq;
namespace Horizon.App
{
    public class ProfilesServices : IDisposable
    {
        /// <summary>
        /// The list every lookup reads. A constructor that completes never leaves it null, and
        /// CreateProfile and EditProfile reassign it to a new list sorted by Id.
        /// </summary>
        public List<Profiles> Profiles = new List<Profiles>();
        ResXResourceWriter resxWriter = new ResXResourceWriter(Paths.ProfilesResourcesPath);
        /// <summary>
        /// Shared by the constructor and GetSelectedProfile; GetSelectedProfile replaces it before
        /// reading so that it sees the current file.
        /// </summary>
        ResXResourceReader resxReader = new ResXResourceReader(Paths.ProfilesResourcesPath);

        /// <summary>
        /// Loads the stored list, or seeds it from DefaultProfiles when nothing usable is found,
        /// and saves that seed at once so later calls find a "Profiles" key in the file.
        /// </summary>
        public ProfilesServices()
        {
            try
            {
                // A missing or unreadable file, or JSON that fails to deserialize, is swallowed
                // here and then treated like an empty list.
                try
                {
                    foreach (System.Collections.DictionaryEntry de in resxReader)
                    {
                        // The first key that begins with "Profiles" wins. A stored JSON null
                        // deserializes to a null list, which the check below replaces.
                        if(((string)de.Key).StartsWith("Profiles"))
                        {
                            Profiles = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Profiles>>(((string)de.Value));
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }

                if(Profiles==null)
                {
                    Profiles = new List<Profiles>();
                }

                // Seeding writes a fresh file that holds only the "Profiles" key, so no selected
                // Id is stored until SetSelectedProfile is called.
                if (Profiles.Count == 0)
                {
                    foreach (var profile in DefaultProfiles.Profiles)
                    {
                        Profiles.Add(profile.Profile);
                    }
                    using (var resxRWriter = new ResXResourceWriter(Paths.ProfilesResourcesPath))
                    {
                        resxRWriter.AddResource("Profiles", Newtonsoft.Json.JsonConvert.SerializeObject(Profiles));
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Profiles
        #region Read

        /// <summary>
        /// Wraps each stored profile in a ProfilesModel. A null or an empty list yields
        /// NoProfileFound instead. In every path, including the catch, the error fields are copied
        /// from the status ErrorLogger.LogError returns for the collected results.
        /// </summary>
        public ProfilesListModel GetProfiles()
        {
            var status = new StatusModel();
            var result = new ProfilesListModel();
            var results = new List<StatusModel>();
            try
            {
                if (Profiles !=null && Profiles.Count() > 0)
                    result.Profiles = Profiles.Select(p => new ProfilesModel { Profile = p }).ToList();
                else if (Profiles == null)
                {
                    result.ErrorCode = (int)ProfileErrorCode.NoProfileFound;
                    result.Error = "No Profiles found";
                    // The result object itself is queued as the error entry, and its fields are
                    // then overwritten with the status the logger returns.
                    results.Add(result);

                }
                else if (Profiles.Count() == 0)
                {
                    result.ErrorCode = (int)ProfileErrorCode.NoProfileFound;
                    result.Error = "No Profiles found";
                    results.Add(result);
                }
                status = ErrorLogger.LogError("GetProfiles", results);
                result.ErrorCode = status.ErrorCode;
                result.Error = status.Error;
                return result;
            }
            catch (Exception ex)
            {
                results.Add(new StatusModel { ErrorCode = (int)ProfileErrorCode.UnidentifiedError, Error = ex.Message });
                status = ErrorLogger.LogError("GetProfiles", results);
                result.ErrorCode = status.ErrorCode;
                result.Error = status.Error;
                return result;

            }
        }


        #endregion
        /// <summary>
        /// Rejects a name that is already used, compared exactly and case-sensitively. Otherwise it
        /// assigns an Id, adds the profile and rewrites the file with the "Profiles" key and any
        /// stored selected Id.
        /// </summary>
        public StatusModel CreateProfile(ProfilesModel profileToAdd)
        {
            var result = new StatusModel();
            var results = new List<StatusModel>();
            try
            {
                if (Profiles.Exists(p => p.Name == profileToAdd.Profile.Name))
                    results.Add(new StatusModel { ErrorCode = (int)ProfileErrorCode.DupicatedProfileName, Error = $"A profile with name {profileToAdd.Profile.Name} already exists" });
                else
                {
                    // An empty list counts as a last Id of 0. Because the list is kept sorted by Id,
                    // the last entry holds the highest Id: with Ids 1, 2 and 5 the new profile gets 6.
                    var lastId = Profiles.LastOrDefault()?.Id ?? 0;
                    // A profile named exactly "Default" keeps the Id it arrived with, and every
                    // other name gets lastId + 1.
                    profileToAdd.Profile.Id = profileToAdd.Profile.Name != "Default" ?lastId + 1: profileToAdd.Profile.Id;
                    Profiles.Add(profileToAdd.Profile);
                    // Re-sorting restores the order the next CreateProfile relies on to find the
                    // highest Id, even when a "Default" profile arrived with a low Id.
                    Profiles = Profiles.OrderBy(p => p.Id).ToList();
                    // This is read before the writer opens, because the writer replaces the whole
                    // file and the old selection would otherwise be lost. Null means no Id was
                    // stored or the read failed.
                    var storedSelectedId = ReadSelectedProfileId();
                    using (var resxRWriter = new ResXResourceWriter(Paths.ProfilesResourcesPath))
                    {
                        if (storedSelectedId != null)
                            resxRWriter.AddResource("SelectedProfileId", storedSelectedId);
                        resxRWriter.AddResource("Profiles", Newtonsoft.Json.JsonConvert.SerializeObject(Profiles));
                    }
                    Logger.LogMessage("CreateProfile", $"Profile {profileToAdd.Profile.Name} added successfuly");
                }
                return ErrorLogger.LogError("CreateProfile", results);
            }
            catch (Exception ex)
            {
                results.Add(new StatusModel { ErrorCode = (int)ProfileErrorCode.UnidentifiedError, Error = ex.Message });
                return ErrorLogger.LogError("CreateProfile", results);
            }
        }

        #region Read

        /// <summary>
        /// Returns the first profile with the given Id. When none matches, Profile stays null and
        /// the error fields report NoProfileFound through the logger.
        /// </summary>
        public ProfilesModel GetProfileById(int id)
        {
            var result = new ProfilesModel();
            var status = new StatusModel();
            var results = new List<StatusModel>();
            try
            {
                result.Profile = Profiles.FirstOrDefault(p => p.Id == id);
                if (result.Profile == null)
                {
                    results.Add(new StatusModel { ErrorCode = (int)ProfileErrorCode.NoProfileFound, Error = $"No profile with id {id} was not found" });
                }
                status = ErrorLogger.LogError("GetProfileById", results);
                result.ErrorCode = status.ErrorCode;
                result.Error = status.Error;

                return result;


            }
            catch (Exception ex)
            {
                results.Add(new StatusModel { ErrorCode = (int)ProfileErrorCode.UnidentifiedError, Error = ex.Message });
                status = ErrorLogger.LogError("GetProfileById", results);
                result.ErrorCode = status.ErrorCode;
                result.Error = status.Error;
                return result;
            }
        }

        #endregion

        #region Delete

        /// <summary>
        /// Removes a non-system profile from the in-memory list only. Nothing is written to the
        /// resource file here, so the removal is saved only when a later CreateProfile, EditProfile
        /// or SetSelectedProfile rewrites the file from memory.
        /// </summary>
        public StatusModel DeleteProfile(int id)
        {
            var result = new StatusModel();
            var results = new List<StatusModel>();
            try
            {
                var profileToDelete = Profiles.FirstOrDefault(p => p.Id == id);

                if (profileToDelete != null)
                {
                    if (profileToDelete.IsSystemProfile)
                        results.Add(new StatusModel { ErrorCode = (int)ProfileErrorCode.SystemProfileCanNotBeEdited, Error = "You can not edit or delete system profiles" });
                    else
                    {
                        Profiles.Remove(profileToDelete);
                        Logger.LogMessage("DeleteProfile", $"Profile with id {id} deleted successfuly");
                    }
                }
                else
                {
                    results.Add(new StatusModel { ErrorCode = (int)ProfileErrorCode.DupicatedProfileName, Error = $"No profile with Id {id} was found" });
                }
                return ErrorLogger.LogError("DeleteProfile", results);
            }
            catch (Exception ex)
            {
                results.Add(new StatusModel { ErrorCode = (int)ProfileErrorCode.UnidentifiedError, Error = ex.Message });
                return ErrorLogger.LogError("DeleteProfile", results);
            }
        }

        #endregion

        #region Read

        /// <summary>
        /// Reads the selected Id from the file on every call instead of caching it, then looks that
        /// Id up in memory. The value -1 means no selection, whether the key is absent or
        /// SetSelectedProfile(-1) stored it, and it yields the NoProfile error unless some profile
        /// has Id -1.
        /// </summary>
        public ProfilesModel GetSelectedProfile()
        {
            var result = new ProfilesModel();
            var status = new StatusModel();
            var results = new List<StatusModel>();
            try
            {
                var selectedProfileId = -1;
                resxReader = new ResXResourceReader(Paths.ProfilesResourcesPath);
                foreach (System.Collections.DictionaryEntry de in resxReader)
                {
                    if (((string)de.Key).StartsWith("SelectedProfileId"))
                    {
                        // A stored value that is not an integer makes int.Parse throw, and the
                        // outer catch reports that as UnidentifiedError.
                        selectedProfileId = int.Parse(de.Value.ToString());
                        break;
                    }
                }
                // Matching uses the in-memory list, so a stored Id whose profile was deleted in
                // memory gives NoProfile even though the file still holds that profile.
                var profile = Profiles.FirstOrDefault(p => p.Id == selectedProfileId);
                if (profile == null)
                {
                    results.Add(new StatusModel { ErrorCode = (int)DisplayErrorCode.NoProfile, Error = $"No profile with id {selectedProfileId} was found" });
                }
                else
                {
                    try
                    {
                        result.Profile = profile;
                        Logger.LogMessage("GetSelectedProfile", $"Profile with {selectedProfileId} loaded successfuly");
                    }
                    catch (Exception ex)
                    {
                        results.Add(new StatusModel { ErrorCode = (int)ProfileErrorCode.UnidentifiedError, Error = ex.Message });
                    }
                }
                status = ErrorLogger.LogError("GetSelectedProfile", results);
                result.ErrorCode = status.ErrorCode;
                result.Error = status.Error;

                return result;


            }
            catch (Exception ex)
            {
                results.Add(new StatusModel { ErrorCode = (int)ProfileErrorCode.UnidentifiedError, Error = ex.Message });
                status = ErrorLogger.LogError("GetSelectedProfile", results);
                result.ErrorCode = status.ErrorCode;
                result.Error = status.Error;
                return result;
            }
        }

        #endregion 
        #region BLL

        /// <summary>
        /// Copies only Brightness, Contrast, Red, Green and Blue onto the stored profile with the
        /// same Id, so the name and every other field keep their stored values. System profiles are
        /// rejected. Any exception is collected, so the single return at the end always goes
        /// through the logger.
        /// </summary>
        public StatusModel EditProfile(ProfilesModel profileToEdit)
        {
            var result = new StatusModel();
            var results = new List<StatusModel>();
            try
            {
                var foundProfile = Profiles.FirstOrDefault(p => p.Id == profileToEdit.Profile.Id);
                if (foundProfile == null)
                {
                    results.Add(new StatusModel { ErrorCode = (int)DisplayErrorCode.NoProfile, Error = $"Profile with id {profileToEdit.Profile.Id} not found to be edited" });
                }
                else
                {
                    if (foundProfile.IsSystemProfile)
                        results.Add(new StatusModel { ErrorCode = (int)ProfileErrorCode.SystemProfileCanNotBeEdited, Error = "You can not edit or delete system profiles" });
                    else
                    {
                        // Each of these lookups finds the same object as foundProfile, which the
                        // check above proved is not null.
                        Profiles.FirstOrDefault(p => p.Id == profileToEdit.Profile.Id).Brightness = profileToEdit.Profile.Brightness;
                        Profiles.FirstOrDefault(p => p.Id == profileToEdit.Profile.Id).Contrast = profileToEdit.Profile.Contrast;
                        Profiles.FirstOrDefault(p => p.Id == profileToEdit.Profile.Id).Red = profileToEdit.Profile.Red;
                        Profiles.FirstOrDefault(p => p.Id == profileToEdit.Profile.Id).Green = profileToEdit.Profile.Green;
                        Profiles.FirstOrDefault(p => p.Id == profileToEdit.Profile.Id).Blue = profileToEdit.Profile.Blue;
                        Profiles = Profiles.OrderBy(p => p.Id).ToList();
                        // Read before the rewrite so the stored selection survives when the file
                        // is replaced, as in CreateProfile.
                        var storedSelectedId = ReadSelectedProfileId();
                        using (var resxRWriter = new ResXResourceWriter(Paths.ProfilesResourcesPath))
                        {
                            if (storedSelectedId != null)
                                resxRWriter.AddResource("SelectedProfileId", storedSelectedId);
                            resxRWriter.AddResource("Profiles", Newtonsoft.Json.JsonConvert.SerializeObject(Profiles));
                        }
                        Logger.LogMessage("EditProfile", $"Profile {profileToEdit.Profile.Name} edited successfuly");
                    }
                }
            }
            catch (Exception ex)
            {
                results.Add(new StatusModel { ErrorCode = (int)ProfileErrorCode.UnidentifiedError, Error = ex.Message });
            }
            return ErrorLogger.LogError("EditProfile", results);
        }

        /// <summary>
        /// Stores id as the selected profile and rewrites the file from the current in-memory list,
        /// which also saves any earlier DeleteProfile removals.
        /// </summary>
        public StatusModel SetSelectedProfile(int id)
        {
            var result = new StatusModel();
            var results = new List<StatusModel>();
            try
            {
                // The value -1 clears the selection without any lookup and returns a new
                // StatusModel directly, without going through the logger.
                if (id == -1)
                {
                    using (var resxRWriter = new ResXResourceWriter(Paths.ProfilesResourcesPath))
                    {
                        resxRWriter.AddResource("SelectedProfileId", id.ToString());
                        resxRWriter.AddResource("Profiles", Newtonsoft.Json.JsonConvert.SerializeObject(Profiles));
                    }
                    return result;
                }
                else if (Profiles.FirstOrDefault(p => p.Id == id) == null)
                {
                    // An unknown Id leaves the file untouched and reports NoProfile.
                    results.Add(new StatusModel { ErrorCode = (int)DisplayErrorCode.NoProfile, Error = $"No profile with id {id} was found" });
                }
                else
                {
                    try
                    {

                        using (var resxRWriter = new ResXResourceWriter(Paths.ProfilesResourcesPath))
                        {
                            resxRWriter.AddResource("SelectedProfileId", id.ToString());
                            resxRWriter.AddResource("Profiles", Newtonsoft.Json.JsonConvert.SerializeObject(Profiles));
                        }
                        Logger.LogMessage("SetSelectedProfile", $"Profile with {id} selected successfuly");
                    }
                    catch (Exception ex)
                    {
                        results.Add(new StatusModel { ErrorCode = (int)UnidentifiedErrors.UnidentifiedError, Error = ex.Message });
                    }
                }

                result = ErrorLogger.LogError("SetSelectedProfile", results);
                return result;


            }
            catch (Exception ex)
            {
                results.Add(new StatusModel { ErrorCode = (int)UnidentifiedErrors.UnidentifiedError, Error = ex.Message });
                result = ErrorLogger.LogError("SetSelectedProfile", results);
                return result;
            }
        }

        #endregion
        #endregion
        /// <summary>
        /// Returns the stored "SelectedProfileId" value as text, or null when the key is absent or
        /// the file cannot be read. A fresh reader is opened and disposed on each call, so it
        /// always sees the current file.
        /// </summary>
        private string ReadSelectedProfileId()
        {
            try
            {
                using (var reader = new ResXResourceReader(Paths.ProfilesResourcesPath))
                {
                    foreach (System.Collections.DictionaryEntry de in reader)
                    {
                        if (((string)de.Key).StartsWith("SelectedProfileId"))
                            return de.Value.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public void Dispose()
        {
        }
    }
}
