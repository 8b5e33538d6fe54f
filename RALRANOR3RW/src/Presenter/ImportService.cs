/*
 * Imports a user-defined motor or load into a writable custom repository. An item already present
 * resolves to the stored copy. A new item is added directly when its primary key is free. On a key
 * clash the user is notified and an import form opens so that a replacement can be created. Motors
 * with an empty Guid get a new one before they are added, and they are looked up through a motor
 * comparer instead of by Id. Each outcome comes back as an ImportResult with the notification to
 * show.
 */
using RALRANOR_3RW.Data;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace RALRANOR_3RW.Presenter
{
    public class ImportService<T> : IImportService<T> where T : class, IPersistableObject
    {
        private readonly IItemCreationService<T> creationService;
        private readonly IWritableRepository<T> customRepository;

        public ImportService(IWritableRepository<T> customRepo, IItemCreationService<T> createService)
        {
            creationService = createService;            
            customRepository = customRepo;
        }

        public async Task<ImportResult<T>> ImportItem(T item, IUserInteractionService userInteractionService, double coupledItemSpeed = Double.NaN)
        {
            // Items not flagged as user-defined are refused before any repository access.
            if (!item.IsUserDefined)
                return ImportResult<T>.Fail();
            FormResult<T> formResult;
            // The existence check and the fetch follow the same motor rule; if Contains reports a
            // match but the fetch returns null, the import fails.
            if (ExistsInRepository(item))
            {
                T itemToReturn = GetExistingItem(item);
                if (itemToReturn == null)
                {
                    return ImportResult<T>.Fail();
                }
                else
                {
                    return ImportResult<T>.Success(itemToReturn, PreviouslyImportedItemSelected(itemToReturn.PrimaryKey));
                }
            }
            else
            {
                // The Guid is filled before the read-only check, so a motor with an empty Id gets
                // one even when that check then fails the import.
                HandleEmptyGuid(item);
                if (customRepository.IsReadOnly)
                {
                    userInteractionService.ShowNotification(NotificationMessage.CustomRepositoryIsReadOnly);
                    return ImportResult<T>.Fail();
                }
                // A free primary key means a direct add with a success notification; otherwise the
                // user is told about the name clash and the Import form opens on the item with
                // coupledItemSpeed, which is NaN unless the caller supplies it.
                if (customRepository.PrimaryKeyAvailable(item.PrimaryKey))
                {
                    customRepository.Add(item);
                    return ImportResult<T>.Success(item, CustomItemImported(item.PrimaryKey));
                }
                else
                {
                    userInteractionService.ShowNotification((typeof(T) == typeof(Motor))
                        ? NotificationMessage.ImportingMotorWithSameName(item.PrimaryKey)
                        : NotificationMessage.ImportingLoadWithSameName(item.PrimaryKey));

                    formResult = await creationService.CreateItem(FormType.Import, item, coupledItemSpeed);

                    // Only an Ok state with non-null data counts as success, and it carries an
                    // empty message because the user has already been notified; any other state
                    // fails.
                    if (formResult.State == ResultState.Ok && formResult.Data != null)
                    {
                        return ImportResult<T>.Success(formResult.Data, NotificationMessage.Empty);
                    }
                    else
                    {
                        return ImportResult<T>.Fail();
                    }
                }
            }            
        }

        /// <summary>
        /// Only motors with an empty Id are changed; the pattern match reaches the Id setter
        /// through the Motor type, since T is generic.
        /// </summary>
        private void HandleEmptyGuid(T item)
        {
            if (typeof(T) == typeof(Motor))
            {
                if (item.Id == Guid.Empty)
                {
                    if (item is Motor potentialMotor)
                        potentialMotor.Id = Guid.NewGuid();
                }                
            }
        }
        private T GetExistingItem(T item)
        {
            if (typeof(T) == typeof(Motor))
            {
                if (item.Id != Guid.Empty)
                {
                    return customRepository.GetById(item.Id);
                }
                else
                {
                    // The cast through object lets a Motor comparer stand in for
                    // IEqualityComparer<T>; this branch runs only when T is Motor.
                    return customRepository.GetByComparer(item, (IEqualityComparer<T>)(object)new CustomMotorComparer());
                }                
            }
            else
            {
                return customRepository.GetById(item.Id);
            }
        }

        private bool ExistsInRepository(T item)
        {
            if (typeof(T) == typeof(Motor))
            {
                 // A motor without an Id is matched by CustomMotorComparer; when the motor has an
                 // Id, null is passed and the repository decides how to match.
                 return customRepository.Contains(item, item.Id == Guid.Empty ? (IEqualityComparer<T>)(object)new CustomMotorComparer() : null);
            }
            else
            {
                return customRepository.Contains(item);
            }
        }
        private string ImportMessageTitle()
        {
            return LocalizationHelper.GetString((typeof(T) == typeof(Motor)) 
                ? "Motor_ImportNotice_Title" 
                : "Load_ImportNotice_Title");
        }
        private string ImportMessageBody(string primaryKey)
        {
            return string.Format((typeof(T) == typeof(Motor)) 
                ? LocalizationHelper.GetString("Motor_ImportNotice_Text")
                : LocalizationHelper.GetString("Load_ImportNotice_Text"),
                primaryKey);
        }
        private NotificationMessage PreviouslyImportedItemSelected(string primaryKey)
        {
            if (typeof(T) == typeof(Motor))
            {
                return NotificationMessage.PreviouslyImportedCustomMotorSelected(primaryKey);
            }
            else
            {
                return NotificationMessage.PreviouslyImportedCustomLoadSelected(primaryKey);
            }
        }
        private NotificationMessage CustomItemImported(string primaryKey)
        {
            if (typeof(T) == typeof(Motor))
            {
                return NotificationMessage.CustomMotorImported(primaryKey);
            }
            else
            {
                return NotificationMessage.CustomLoadImported(primaryKey);
            }
        }
    }
}
