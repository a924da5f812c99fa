/*
 * Integration tests that drive WorkerService, and the worker and user picker dialogs, against the
 * real test database. Each test prefixes its names with TestDatabase.Unique, so its name searches
 * see only its own rows. Add builds a worker with copies of the given members marked Insert and
 * stores the ID the service returns. The dialog tests call OnDialogOpened before reading
 * EntityList, tick entries, then close with "true" and read the result captured from RequestClose.
 * xUnit creates a new instance for each test, so _types and _service are never reused across
 * tests.
 */
using System.Collections.Generic;
using System.Linq;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Models;
using BELTATRO.Core.Services;
using BELTATRO.Core.ViewModels;
using BELTATRO.DAL;
using BELTATRO.Module.Production.Services;
using BELTATRO.Module.Production.ViewModels;
using Npgsql;
using Prism.Services.Dialogs;
using Xunit;

namespace BELTATRO.Module.Production.Tests
{
    public class WorkerTests
    {
        private static readonly AppUser Login = new AppUser { AppUserID = 1 };
        /// <summary>
        /// The same code list is handed to the service, so Type() returns the instances the service
        /// assigns; the Assert.Same checks depend on this.
        /// </summary>
        private readonly WorkerTypeCodes _types = new WorkerTypeCodes(TestDatabase.CodeService);
        private readonly WorkerService _service;

        public WorkerTests()
        {
            _service = new WorkerService(new WorkerDAL(), _types, new OrganizationalUnits(TestDatabase.CodeService));
        }

        /// <summary>
        /// First throws when no worker type carries the given name.
        /// </summary>
        private Code Type(string name) => _types.ListOfCodes.First(c => c.CodeName == name);

        private Worker Add(string name, string type, params Worker[] members)
        {
            var worker = new Worker { WorkerName = name, WorkerType = Type(type) };
            foreach (Worker m in members)
                worker.WorkerList.Add(new Worker { WorkerID = m.WorkerID, WorkerName = m.WorkerName, Action = ListAction.Insert });
            // The new ID is taken from AddWorker's return value and set on the worker.
            worker.WorkerID = _service.AddWorker(worker, Login);
            return worker;
        }

        [Fact]
        public void WorkersAreFoundByPartOfTheirName()
        {
            string prefix = TestDatabase.Unique("W");
            Add(prefix + "Alpha", "Organization");
            Add(prefix + "Beta", "Organization");

            // The search is lower-cased and only part of a name, so a match must ignore case and
            // accept a fragment; for "W1a2b3c4d" it searches "w1a2b3c4dalp" and expects only
            // "...Alpha".
            var found = _service.GetWorkers(prefix.ToLower() + "alp");

            Assert.Equal(new[] { prefix + "Alpha" }, found.Select(w => w.WorkerName));
        }

        [Fact]
        public void AppUsersTickedInTheUserListComeBackAsIndividualsLinkedToTheirUserAndType()
        {
            string name = TestDatabase.Unique("U");
            // No service writes app users: plain inserts, as the login's user is seeded.
            const string insert = "INSERT INTO app_user (user_account, name) VALUES (@a, @a) RETURNING app_user_id";
            // Two users are created: the "Linked" one stands for a user who already has an
            // Individual worker and is passed as a filter.
            int linkedID = TestDatabase.Scalar(insert, "a", name + "Linked"), userID = TestDatabase.Scalar(insert, "a", name);
            var dialog = new UserListDialogViewModel(new AppUserService(new AppUserDAL()));
            IDialogResult result = null;
            dialog.RequestClose += r => result = r;
            // As WorkerListViewModel.OnAddWorkers: the users of the Individual workers are the filters.
            var parameters = new DialogParameters();
            parameters.Add("Filters", new List<AppUser> { new AppUser { AppUserID = linkedID } });
            dialog.OnDialogOpened(parameters);
            // A filtered user must be left out of the list entirely.
            Assert.DoesNotContain(dialog.EntityList, u => u.AppUserID == linkedID);
            dialog.EntityList.Single(u => u.AppUserID == userID).IsSelected = true;
            // The "true" argument closes the dialog with the ticked users placed under "Users".
            dialog.CloseDialogCommand.Execute("true");
            AppUser user = result.Parameters.GetValue<List<AppUser>>("Users").Single();

            // As OnAddWorkers adds a ticked user (and as WorkerDetails saves an Individual: no members).
            _service.AddWorker(new Worker { WorkerName = user.Name, WorkerType = Type("Individual"), User = user }, Login);

            // The insert set name to the same value as user_account, so the worker named user.Name
            // is found by name. The "Linked" user has no worker, which is why Single holds.
            Worker worker = _service.GetWorkers(name).Single();
            Assert.Same(Type("Individual"), worker.WorkerType);
            Assert.Equal(userID, worker.User.AppUserID);
            Assert.Equal(name, worker.User.Name);
        }

        [Fact]
        public void AnOrganizationIsSavedWithItsMembersThenEditedAndAMemberRemoved()
        {
            string prefix = TestDatabase.Unique("O");
            Worker first = Add(prefix + "First", "Individual");
            Worker second = Add(prefix + "Second", "Individual");
            Worker organization = Add(prefix + "Team", "Organization", first, second);

            // After a successful add, every member entry is reset from Insert to None.
            Assert.All(organization.WorkerList, m => Assert.Equal(ListAction.None, m.Action));
            Worker stored = _service.GetWorkerByID(organization.WorkerID);
            Assert.Same(Type("Organization"), stored.WorkerType);
            // Members come back in the order they were added.
            Assert.Equal(new[] { first.WorkerID, second.WorkerID }, stored.WorkerList.Select(m => m.WorkerID));

            // As WorkerDetails edits: the loaded worker is initialized, renamed, a stored member marked Delete.
            stored.IsInitialized = true;
            stored.WorkerName = prefix + "Renamed";
            // Marks the first stored member for removal.
            stored.WorkerList[0].Action = ListAction.Delete;
            _service.UpdateWorker(stored, Login);

            // The update also drops the deleted member from the in-memory list, not only from the
            // database.
            Assert.Equal(new[] { second.WorkerID }, stored.WorkerList.Select(m => m.WorkerID));
            Worker reloaded = _service.GetWorkerByID(organization.WorkerID);
            Assert.Equal(prefix + "Renamed", reloaded.WorkerName);
            Assert.Equal(new[] { second.WorkerID }, reloaded.WorkerList.Select(m => m.WorkerID));
        }

        [Fact]
        public void AFailingMemberWriteKeepsNothingOfTheSave()
        {
            string name = TestDatabase.Unique("F");
            Worker member = Add(name + "Member", "Individual");
            var worker = new Worker { WorkerName = name, WorkerType = Type("Organization") };
            // The same member twice breaks the map's primary key on the second insert.
            worker.WorkerList.Add(new Worker { WorkerID = member.WorkerID, Action = ListAction.Insert });
            worker.WorkerList.Add(new Worker { WorkerID = member.WorkerID, Action = ListAction.Insert });

            // The failing insert must surface as PostgresException from AddWorker.
            Assert.Throws<PostgresException>(() => _service.AddWorker(worker, Login));

            // Neither the organization nor its first member link may remain, so the whole save
            // must have been undone; the search is narrowed to the Organization type.
            Assert.Empty(_service.GetWorkers(name, "Organization"));
            // The ::int cast is needed because Scalar unboxes the result as int.
            Assert.Equal(0, TestDatabase.Scalar("SELECT count(*)::int FROM map_worker_to_worker WHERE sub_worker_id = @id", "id", member.WorkerID));
        }

        [Fact]
        public void ADeletedWorkerLeavesTheListButKeepsItsRow()
        {
            string name = TestDatabase.Unique("D");
            Worker worker = Add(name, "Organization");

            // A deletion only flags the worker.
            _service.DeleteWorker(worker.WorkerID, Login);

            // Flagged workers are left out of name searches but can still be fetched by ID.
            Assert.Empty(_service.GetWorkers(name));
            Assert.True(_service.GetWorkerByID(worker.WorkerID).DeletedFlag);
        }

        [Fact]
        public void ThePickerOffersIndividualsMarksTheFilteredOnesAndReturnsTheTickedOnes()
        {
            string prefix = TestDatabase.Unique("P");
            Worker member = Add(prefix + "Member", "Individual");
            Worker free = Add(prefix + "Free", "Individual");
            Worker team = Add(prefix + "Team", "Organization");
            var picker = new WorkerListDialogViewModel(_service);
            IDialogResult result = null;
            picker.RequestClose += r => result = r;
            var parameters = new DialogParameters();
            parameters.Add("Filters", new List<Worker> { member });
            parameters.Add("WorkerType", "Individual");
            parameters.Add("Mode", "MultiSelect");

            picker.OnDialogOpened(parameters);
            // Entries are loaded by LoadedCommand, after the parameters have been taken in.
            picker.LoadedCommand.Execute(null);
            var mine = picker.EntityList.Where(w => w.WorkerName.StartsWith(prefix)).ToList();
            // With WorkerType set to Individual, organizations are not offered.
            Assert.DoesNotContain(mine, w => w.WorkerID == team.WorkerID);
            // A filtered worker is still listed, but marked NotSelectable.
            Assert.Equal(ListAction.NotSelectable, mine.Single(w => w.WorkerID == member.WorkerID).Action);
            mine.Single(w => w.WorkerID == free.WorkerID).IsSelected = true;
            picker.CloseDialogCommand.Execute("true");

            // Closing with "true" yields OK, and only the ticked workers are returned under
            // "SelectedWorkers".
            Assert.Equal(ButtonResult.OK, result.Result);
            Assert.Equal(new[] { free.WorkerID }, result.Parameters.GetValue<List<Worker>>("SelectedWorkers").Select(w => w.WorkerID));
        }
    }
}
