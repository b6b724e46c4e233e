/*
 * Copies one panel's data from a second database into the application's own database inside
 * NHibernate transactions, and builds contour geometry and joint allowances for a Part along the
 * way. instance() creates the singleton and captures the main and archive services. SetK3Path must
 * run before any method that reads through _dsK3. AddPart saves the part and its order, then
 * addPanelInfo copies panel, path, element, band, nomenclature, work, slot, butt, cut and
 * parameter rows, each rebuilt by reflection into a target type stamped with an order id. For each
 * path addContourAndJointInfo turns contour parameters into Contour and ContourValue rows through
 * the nested setter and validator, and for the first path it also sets the four joint values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

using NHibernate;
using NHibernate.Criterion;

using DataManager.Entity;

namespace DataManager
{
    public class K3ImportDataService
    {
	/// <summary>
	/// Decides whether a ContourValue has received enough coordinates to be complete for its
	/// segment type. Its conditions are alternatives, each a list of ContourValue property names
	/// that must all be non-null. Instances come only from the static fields below, chosen by
	/// GetContourValidator.
	/// </summary>
	private class ContourValuesValidator
	{
	    /// <summary>
	    /// Outer list is OR, inner lists are AND; each string is a ContourValue property name read
	    /// by reflection.
	    /// </summary>
	    private List<List<string>> _ORPropertyConditions;
	    private Type _cvType;
			
	    private ContourValuesValidator(List<List<string>> ORPropertyConditions) 
	    {
		_ORPropertyConditions = ORPropertyConditions;
		_cvType = typeof(DataManager.Entity.ContourValue);
	    }

	    /// <summary>
	    /// Walks the alternatives in order and stops at the first one whose properties are all set.
	    /// A name with no matching property counts as missing. result is reset to true for each
	    /// alternative, so the value returned belongs to the last alternative checked. Example for
	    /// an arc: X and Y set, XM and YM null, so the first alternative passes and true is
	    /// returned.
	    /// </summary>
	    public bool IsValidContourValues(ContourValue cv)
	    {
		bool result = true;
		foreach (List<string> ANDPropertyConditions in _ORPropertyConditions)
		{
		    result = true;
		    foreach (string pName in ANDPropertyConditions)
		    {
			PropertyInfo prop = _cvType.GetProperty(pName);
			if (prop == null || prop.GetValue(cv, null) == null)
			{
			    result = false;
			    break;
			}
		    }
		    if (result)
			break;
		}
		return result;
	    }

	    /// <summary>
	    /// Line and spline share one rule (X and Y). An arc passes with either the endpoint pair or
	    /// the midpoint pair. A circle needs X, Y and Radius. Any other type gives null, which
	    /// createContourValues treats as never complete.
	    /// </summary>
	    public static ContourValuesValidator GetContourValidator(int contourType)
	    {
		switch (contourType)
		{
		    case Data.ContourSegmentType.LINE:
		    case Data.ContourSegmentType.SPLINE:
			    return _lineOrSplineContourValuesValidator;

		    case Data.ContourSegmentType.ARC:
			    return _arcContourValuesValidator;

		    case Data.ContourSegmentType.CIRCLE:
			    return _circleContourValuesValidator;
		}
		return null;
	    }

	    private static ContourValuesValidator _lineOrSplineContourValuesValidator =
		new ContourValuesValidator(new List<List<string>>(){
		    new List<string>() { CONTOUR_X_PARAM , CONTOUR_Y_PARAM }
		});

	    private static ContourValuesValidator _circleContourValuesValidator =
		new ContourValuesValidator(new List<List<string>>(){
		    new List<string>() { 
			CONTOUR_X_PARAM,
			CONTOUR_Y_PARAM,
			CONTOUR_R_PARAM
		    }
		});

	    /// <summary>
	    /// The two alternatives let an arc's endpoints and its midpoint each form a ContourValue of
	    /// their own.
	    /// </summary>
	    private static ContourValuesValidator _arcContourValuesValidator =
		new ContourValuesValidator(new List<List<string>>(){
		    new List<string>() { CONTOUR_X_PARAM , CONTOUR_Y_PARAM },
		    new List<string>() { CONTOUR_XM_PARAM , CONTOUR_YM_PARAM }
		});
	}

	/// <summary>
	/// Maps one K3 parameter row onto a ContourValue property for a given segment type. Several K3
	/// names can share one target, as X1 and X2 both fill X. Start and end points land in separate
	/// ContourValues only because createContourValues opens a new value after each completed one.
	/// </summary>
	private class ContourValuesSetter
	{
	    private ICollection<string> _k3ParamNames;
	    private IDictionary<string, string> _k3ParamNamesMapping;
	    private Type _cvType;
	    
	    private ContourValuesSetter(ICollection<string> k3ParamNames, IDictionary<string, string> k3ParamNamesMapping)
	    {
		_k3ParamNames = k3ParamNames;
		_k3ParamNamesMapping = k3ParamNamesMapping;
		_cvType = typeof(DataManager.Entity.ContourValue);
	    }

	    public static ContourValuesSetter GetContourValuesSetter(int contourType)
	    {
		switch (contourType)
		{
		    case Data.ContourSegmentType.LINE:
			    return _lineContourValuesReader;

		    case Data.ContourSegmentType.SPLINE:
			    return _splineContourValuesReader;

		    case Data.ContourSegmentType.ARC:
			    return _arcContourValuesReader;

		    case Data.ContourSegmentType.CIRCLE:
			    return _circleContourValuesReader;
		}
		return null;
	    }

	    /// <summary>
	    /// Returns true only when the name is accepted for this type, the row has a numeric value
	    /// and the mapped property exists. Otherwise cv is left as it was and false is returned.
	    /// Example: a line row X2 = 150 sets cv.X to 150. A row with an accepted name but a null
	    /// NumValue is skipped.
	    /// </summary>
	    public bool setContourValueFromK3(TParams k3ContourValue, ref ContourValue cv)
	    {
		if (_k3ParamNames.Contains(k3ContourValue.ParamName))
		{
		    double? value = k3ContourValue.NumValue;
		    if (value.HasValue)
		    {
			// The lookup always finds a key here: each of the four static instances maps every
			// name in its own list.
			string cvPropName = _k3ParamNamesMapping[k3ContourValue.ParamName];
			PropertyInfo cvProp = _cvType.GetProperty(cvPropName);
			if (cvProp != null)
			{
			    cvProp.SetValue(cv, value.Value, null);
			    return true;
			}
		    }
		}
		return false;
	    }
	    
	    /// <summary>
	    /// A line row set carries both endpoints, and X1/Y1 and X2/Y2 each fill X and Y, so one
	    /// line segment yields two ContourValues.
	    /// </summary>
	    private static ContourValuesSetter _lineContourValuesReader =
		new ContourValuesSetter(new List<string>() { 
			K3_CONTOUR_X1_PARAM,
			K3_CONTOUR_Y1_PARAM,
			K3_CONTOUR_X2_PARAM,
			K3_CONTOUR_Y2_PARAM
		    },
		    new Dictionary<string, string>() { 
			{ K3_CONTOUR_X1_PARAM, CONTOUR_X_PARAM },
			{ K3_CONTOUR_Y1_PARAM, CONTOUR_Y_PARAM },
			{ K3_CONTOUR_X2_PARAM, CONTOUR_X_PARAM },
			{ K3_CONTOUR_Y2_PARAM, CONTOUR_Y_PARAM },
		    }
		);

	    /// <summary>
	    /// Spline points arrive as plain X and Y, one ContourValue per point.
	    /// </summary>
	    private static ContourValuesSetter _splineContourValuesReader =
		new ContourValuesSetter(new List<string>() { 
			K3_CONTOUR_X_PARAM, 
			K3_CONTOUR_Y_PARAM
		    },
		    new Dictionary<string, string>() { 
			{ K3_CONTOUR_X_PARAM, CONTOUR_X_PARAM },
			{ K3_CONTOUR_Y_PARAM, CONTOUR_Y_PARAM }
		    }
		);

	    /// <summary>
	    /// Centre XC, YC goes to X, Y and R goes to Radius; the circle validator holds the value
	    /// back until all three are set.
	    /// </summary>
	    private static ContourValuesSetter _circleContourValuesReader =
		new ContourValuesSetter(new List<string>() { 
			K3_CONTOUR_XC_PARAM,
			K3_CONTOUR_YC_PARAM,
			K3_CONTOUR_R_PARAM
		    },
		    new Dictionary<string, string>() { 
			{ K3_CONTOUR_XC_PARAM, CONTOUR_X_PARAM },
			{ K3_CONTOUR_YC_PARAM, CONTOUR_Y_PARAM },
			{ K3_CONTOUR_R_PARAM, CONTOUR_R_PARAM }
		    }
		);

	    /// <summary>
	    /// Endpoints fill X and Y and the midpoint fills XM and YM. With the either-pair validator
	    /// an arc yields up to three ContourValues in the order their rows arrive, and
	    /// isSmoothArcConjugation reads them by position as start, end and midpoint.
	    /// </summary>
	    private static ContourValuesSetter _arcContourValuesReader =
		new ContourValuesSetter(new List<string>() { 
			K3_CONTOUR_X1_PARAM,
			K3_CONTOUR_Y1_PARAM,
			K3_CONTOUR_X2_PARAM,
			K3_CONTOUR_Y2_PARAM,
			K3_CONTOUR_XM_PARAM,
			K3_CONTOUR_YM_PARAM
		    },
		    new Dictionary<string, string>() { 
			{ K3_CONTOUR_X1_PARAM, CONTOUR_X_PARAM },
			{ K3_CONTOUR_Y1_PARAM, CONTOUR_Y_PARAM },
			{ K3_CONTOUR_X2_PARAM, CONTOUR_X_PARAM },
			{ K3_CONTOUR_Y2_PARAM, CONTOUR_Y_PARAM },
			{ K3_CONTOUR_XM_PARAM, CONTOUR_XM_PARAM },
			{ K3_CONTOUR_YM_PARAM, CONTOUR_YM_PARAM }
		    }
		);
	}

	/// <summary>
	/// Four sides of the panel and the four corners between them. getParamValueForJointSide turns
	/// each into the IDLine code stored in the contour params. getPartSidePoints gives panel
	/// coordinates only for the four sides.
	/// </summary>
	private enum JointSide
	{
	    LEFT,
	    LEFT_TOP,
	    TOP,
	    TOP_RIGHT,
	    RIGHT,
	    RIGHT_BOTTOM, 
	    BOTTOM,
	    BOTTOM_LEFT
	}
	
	/// <summary>
	/// Ident of the TNProperties row whose per-material value tells whether the material is
	/// isotropic.
	/// </summary>
	private static string K3_IDENT_ISOTROPY = "Isotropy";
	/// <summary>
	/// Name of a method looked up by reflection on each copied object and called with no arguments
	/// after its properties are set.
	/// </summary>
	private static string SET_ID_METHOD = "SetId";

	/// <summary>
	/// HoldTable values that tie a TParams row to the K3 table it belongs to.
	/// </summary>
	private static string K3_TPATHS_TABLE = "TPaths";
	private static string K3_TWORKS_TABLE = "TWorks";
	private static string K3_TSLOTS_TABLE = "TSlots";
	private static string K3_TBUTTS_TABLE = "TButts";
	private static string K3_TCUTS_TABLE = "TCuts";
	private static string K3_TDECORATES_TABLE = "TDecorates";
	private static string K3_TPANELS_TABLE = "TPanels";
	/// <summary>
	/// K3 parameter names for contour coordinates: plain X/Y for splines, numbered 1/2 for segment
	/// endpoints, M for an arc midpoint, C and R for a circle centre and radius.
	/// </summary>
	private static string K3_CONTOUR_X_PARAM = "X";
	private static string K3_CONTOUR_Y_PARAM = "Y";
	private static string K3_CONTOUR_X1_PARAM = "X1";
	private static string K3_CONTOUR_Y1_PARAM = "Y1";
	private static string K3_CONTOUR_X2_PARAM = "X2";
	private static string K3_CONTOUR_Y2_PARAM = "Y2";
	private static string K3_CONTOUR_XM_PARAM = "XM";
	private static string K3_CONTOUR_YM_PARAM = "YM";
	private static string K3_CONTOUR_XC_PARAM = "XC";
	private static string K3_CONTOUR_YC_PARAM = "YC";
	private static string K3_CONTOUR_R_PARAM = "R";
	/// <summary>
	/// IDLine rows carry the side code from getParamValueForJointSide. A contour that has a
	/// BandUnitPos row counts as having an edge in getJointValue.
	/// </summary>
	private static string K3_CONTOUR_IDLINE_PARAM = "IDLine";
	private static string K3_CONTOUR_BANDUNITPOS_PARAM = "BandUnitPos";
	/// <summary>
	/// Compared by plain equality with TDecorates.Map, so -1 is only one more value to match.
	/// </summary>
	private static int K3_PLANE_DECORATE_ALL = -1;
	private static int K3_PLANE_DECORATE_A = 5;
	private static int K3_PLANE_DECORATE_F = 6;

	/// <summary>
	/// ContourValue property names that setters write and validators check. CONTOUR_R_PARAM names
	/// the Radius property, unlike K3's R.
	/// </summary>
	private static string CONTOUR_X_PARAM = "X";
        private static string CONTOUR_Y_PARAM = "Y";
        private static string CONTOUR_XM_PARAM = "XM";
        private static string CONTOUR_YM_PARAM = "YM";
        private static string CONTOUR_R_PARAM = "Radius";

        /// <summary>
        /// Shared by every call through the singleton. _ds is the application's database. _dsK3 is
        /// the source database set by SetK3Path and stays null until then. _ads serves the
        /// NonArchived lookups.
        /// </summary>
        private static K3ImportDataService _instance = null;
        private static DataService _ds = null;
	private static DataService _dsK3 = null;
	private static ArchiveDataService _ads = null;

	private K3ImportDataService()
	{
	}

	/// <summary>
	/// Creates the singleton and fetches the two services on the first call only; later calls
	/// return the same object without fetching them again.
	/// </summary>
	public static K3ImportDataService instance()
	{
	    if(_instance == null)
	    {
		_instance = new K3ImportDataService();

		_ds = DataService.instance();
		_ads = ArchiveDataService.instance();
	    }
	    return _instance;
	}

	/// <summary>
	/// Replaces the source service on each call. Every FromK3 method and addPanelInfo read through
	/// it, so this must run first.
	/// </summary>
	public void SetK3Path(string k3Path)
	{
	    _dsK3 = DataService.instance(k3Path, false, false);
	}

	/// <summary>
	/// Copies all TWorks-held params into the main database for the order in one transaction. On
	/// failure the transaction is rolled back and the error rethrown. The outer catch wraps
	/// NHibernate and OleDb errors in a DbException with the add message and lets others pass
	/// unchanged. The session is closed in finally whether or not the commit succeeded.
	/// </summary>
	public void AddSharedData(AppOrder order)
	{
	    ISession session = null;
	    try
	    {
		session = _ds.OpenSession();
		using (ITransaction transaction = session.BeginTransaction())
		{
		    try
		    {
			addSharedInfo(order, session);
			transaction.Commit();
		    }
		    catch (Exception)
		    {
			Utils.RollbackTransaction(transaction);
			throw;
		    }
		}
	    }
	    catch (Exception e)
	    {
		if (e is HibernateException || e is System.Data.OleDb.OleDbException)
		{
		    throw new DbException(e.Source, Utils.GetString("ERROR_DB_OBJECT_ADD"), e.Message, e.InnerException);
		}
		else
		    throw;
	    }
	    finally
	    {
		_ds.CloseSession(false);
	    }
	}

	/// <summary>
	/// Replaces oldPart with newPart in one transaction, using the same error handling as
	/// AddSharedData. The customer, order, material type and material are updated before the part
	/// that refers to them. With addK3PanelInfo set, panel data keyed by newPart.Numbr is copied,
	/// and K3PanelVersion chooses the panel table. Any failure rolls back everything, including the
	/// delete of oldPart.
	/// </summary>
	public void AddPart(Part newPart, Part oldPart, bool addK3PanelInfo, ushort K3PanelVersion)
	{
	    ISession session = null;
	    try
	    {
		session = _ds.OpenSession();
		using (ITransaction transaction = session.BeginTransaction())
		{
		    try
		    {
			if (oldPart != null)
			    _ds.Delete(oldPart, session);

			if(newPart.AppOrder != null)
			{
			    if (newPart.AppOrder.Customer != null)
				_ds.Update(newPart.AppOrder.Customer, session);

			    _ds.Update(newPart.AppOrder, session);
			}

			// Material and its MaterialType are dereferenced without a check, so both must be set
			// on newPart.
			_ds.Update(newPart.Material.MaterialType, session);
			_ds.Update(newPart.Material, session);

			_ds.Update(newPart, session);

			if(addK3PanelInfo)
			    addPanelInfo(newPart, K3PanelVersion, session);

			transaction.Commit();
		    }
		    catch (Exception)
		    {
			Utils.RollbackTransaction(transaction);
			throw;
		    }
		}
	    }
	    catch (Exception e)
	    {
		if (e is HibernateException || e is System.Data.OleDb.OleDbException)
		{
		    throw new DbException(e.Source, Utils.GetString("ERROR_DB_OBJECT_ADD"), e.Message, e.InnerException);
		}
		else
		    throw;
	    }
	    finally
	    {
		_ds.CloseSession(false);
	    }
	}

	/// <summary>
	/// Deletes the part, then its copied panel rows keyed by part number and order id. A part with
	/// no order is matched with Data.ID_INIT_VALUE as its order id.
	/// </summary>
	public void DeletePart(Part part)
	{
	    ISession session = null;
	    try
	    {
		session = _ds.OpenSession();
		using (ITransaction transaction = session.BeginTransaction())
		{
		    try
		    {
			_ds.Delete(part, session);

			deletePanelInfo(part.Numbr, part.AppOrder != null ? part.AppOrder.Id : Data.ID_INIT_VALUE, session);
			transaction.Commit();
		    }
		    catch (Exception)
		    {
			Utils.RollbackTransaction(transaction);
			throw;
		    }
		}
	    }
	    catch (Exception e)
	    {
		if (e is HibernateException || e is System.Data.OleDb.OleDbException)
		{
		    throw new DbException(e.Source, Utils.GetString("ERROR_DB_OBJECT_DEL"), e.Message, e.InnerException);
		}
		else
		    throw;
	    }
	    finally
	    {
		_ds.CloseSession(false);
	    }
	}

	/// <summary>
	/// Runs in the caller's session and transaction and does not commit. For each part it deletes
	/// the copied panel rows, empties the collection returned by _ds.GetAllContoursByPart and saves
	/// the part.
	/// </summary>
	public void DeletePanelInfoAndContours(ICollection<Part> parts, ISession session)
	{
	    foreach (Part part in parts)
	    {
		deletePanelInfo(part.Numbr, part.AppOrder != null ? part.AppOrder.Id : Data.ID_INIT_VALUE, session);
		_ds.GetAllContoursByPart(part).Clear();

		_ds.Update(part, session);
	    }
	}

	/// <summary>
	/// Exact match on Title; when several customers share a title, the first row the query returns
	/// is used.
	/// </summary>
	public Customer GetCustomerByTitle(string title)
	{
	    DetachedCriteria criteria = DetachedCriteria.For<Customer>();
	    criteria.Add(Restrictions.Eq("Title", title));
	    return _ds.GetFirstWithCriteria<Customer>(criteria);
	}

	/// <summary>
	/// Archived orders are excluded by the _ads lookup, so an archived id gives the same result as
	/// an unknown one.
	/// </summary>
	public AppOrder GetOrderById(int id)
	{
	    DetachedCriteria criteria = DetachedCriteria.For<AppOrder>();
	    criteria.Add(Restrictions.Eq("Id", id));
	    return _ads.GetFirstNonArchivedWithCriteria<AppOrder>(criteria);
	}

	/// <summary>
	/// Number and order must both match; archived parts are excluded.
	/// </summary>
	public Part GetPartByNumbrAndOrder(int number, AppOrder order)
	{
	    DetachedCriteria criteria = DetachedCriteria.For<Part>();
	    criteria.Add(Restrictions.Eq("Numbr", number));
	    criteria.Add(Restrictions.Eq("AppOrder", order));
	    return _ads.GetFirstNonArchivedWithCriteria<Part>(criteria);
	}

	public ICollection<Part> GetAllPartsByOrder(AppOrder order)
	{
	    DetachedCriteria criteria = DetachedCriteria.For<Part>();
	    criteria.Add(Restrictions.Eq("AppOrder", order));
	    return _ads.GetAllNonArchivedWithCriteria<Part>(criteria);
	}

	/// <summary>
	/// These pass-throughs read the source database and need SetK3Path to have run.
	/// </summary>
	public ICollection<T> GetAllFromK3<T>() where T : class
	{
	    return _dsK3.GetAll<T>();
	}

	public T GetFirstFromK3<T>() where T : class
	{
	    return _dsK3.GetFirst<T>();
	}

	public T GetByIdFromK3<T>(int id) where T : class
	{
	    return _dsK3.GetById<T>(id);
	}

	/// <summary>
	/// Finds the isotropy property, then reads the value row keyed by the pair (materialId,
	/// property id). A nonzero IValue means isotropic. When the property or the value row is absent
	/// it returns true, so materials default to isotropic. DB errors are wrapped as in
	/// AddSharedData, and the session opened here is closed in finally.
	/// </summary>
	public bool GetIsIsotropicMaterialFromK3(int materialId)
	{
	    DetachedCriteria propertiesCriteria = DetachedCriteria.For<TNProperties>();
	    propertiesCriteria.Add(Restrictions.Eq("Ident", K3_IDENT_ISOTROPY));
	    TNProperties isotropyProperties = _dsK3.GetFirstWithCriteria<TNProperties>(propertiesCriteria);
	    if(isotropyProperties != null)
	    {
		PairIdComponent id = new PairIdComponent
		{
		    Key1 = materialId,
		    Key2 = isotropyProperties.Id
		};
		try
		{
		    TNPropertyValues propertyValue = _dsK3.OpenSession().Get<TNPropertyValues>(id);
		    if (propertyValue != null)
			return propertyValue.IValue != 0;
		}
		catch(Exception e)
		{
		    if(e is HibernateException || e is System.Data.OleDb.OleDbException)
		    {
			throw new DbException(e.Source, Utils.GetString("ERROR_DB_OBJECT_GET"), e.Message, e.InnerException);
		    }
		    else
			throw;
		}
		finally
		{
		    _dsK3.CloseSession(false);
		}
	    }
	    return true;
	}

	/// <summary>
	/// Reads major and minor from TParams rows held by TVers whose name contains the type name
	/// followed by " Major" or " Minor", for example "TPanels Major". A missing row leaves that
	/// byte at 0. A row with a null NumValue throws. Convert.ToByte rounds fractions and throws
	/// OverflowException outside 0 to 255. Utils.EncodeK3ObjectVersion packs both bytes into one
	/// ushort.
	/// </summary>
	public ushort GetObjectVersionFromK3<T>() where T : class
	{
	    byte majorVersion = 0, minorVersion = 0;
	    DetachedCriteria majorVersionCriteria = DetachedCriteria.For<TParams>();
	    majorVersionCriteria.Add(Restrictions.Eq("HoldTable", "TVers"));
	    majorVersionCriteria.Add(Restrictions.Like("ParamName", string.Format("%{0} Major%", typeof(T).Name)));
	    TParams majorVersionParam = _dsK3.GetFirstWithCriteria<TParams>(majorVersionCriteria);
	    if (majorVersionParam != null)
	    {
		majorVersion = Convert.ToByte(majorVersionParam.NumValue.Value);
	    }

	    DetachedCriteria minorVersionCriteria = DetachedCriteria.For<TParams>();
	    minorVersionCriteria.Add(Restrictions.Eq("HoldTable", "TVers"));
	    minorVersionCriteria.Add(Restrictions.Like("ParamName", string.Format("%{0} Minor%", typeof(T).Name)));
	    TParams minorVersionParam = _dsK3.GetFirstWithCriteria<TParams>(minorVersionCriteria);
	    if (minorVersionParam != null)
	    {
		minorVersion = Convert.ToByte(minorVersionParam.NumValue.Value);
	    }

	    return Utils.EncodeK3ObjectVersion(majorVersion, minorVersion);
	}

	public int GenerateNewId()
	{
	    return _ds.GenerateNewId();
	}

	/// <summary>
	/// Copies every TParams row held by TWorks, with no panel filter, stamped with order.Id.
	/// </summary>
	private void addSharedInfo(AppOrder order, ISession session)
	{
	    ICollection<TParams> esTWorksParams = GetAllTParamsByHoldTablesFromK3(new string[] { K3_TWORKS_TABLE });
	    _ds.UpdateAll<ITParams>(esTWorksParams.Select(p => createAndTransferPropertiesWithOrderId<ITParams>(p, order.Id)).ToList(), session);
	}

	/// <summary>
	/// Copies one panel's data in the caller's session and builds panelMatrix, which moves contour
	/// coordinates into the part's frame. It first translates by minus CutB and CutD, then rotates
	/// by Dir when Dir is positive, and for TPanelsEx also translates by minus MinPlaneX and
	/// MinPlaneY. Example: CutB 10, CutD 5, Dir 0 moves (110, 55) to (100, 50). Copied rows carry
	/// orderInfoK3.Id as their order id.
	/// </summary>
	private void addPanelInfo(Part part, ushort k3PanelVersion, ISession session)
	{
	    // The part number serves as the panel id (UnitPos or PanelPos) in every query below.
	    int tpanelId = part.Numbr;

	    // Only the first TOrderInfo row is used. If the source has none, orderInfoK3.Id throws and
	    // the caller's transaction rolls back.
	    TOrderInfo orderInfoK3 = GetFirstFromK3<TOrderInfo>();
	    _ds.Update(createAndTransferPropertiesWithOrderId<ITOrderInfo>(orderInfoK3, orderInfoK3.Id), session);

	    double deg = 0;
	    // Matrix.Identity rather than new Matrix(): the two are the same in WPF, but a new Matrix()
	    // of Mono's WindowsBase is all zeros.
	    Matrix panelMatrix = Matrix.Identity;

	    byte iVerMajor = 0, iVerMinor = 0;
	    Utils.DecodeK3ObjectVersion(k3PanelVersion, ref iVerMajor, ref iVerMinor);
	    // In practice only the minor byte decides. Above 3 the panel is read from TPanelsEx and
	    // its MinPlane offset is applied; otherwise it is read from TPanels. Example: minor 4 uses
	    // TPanelsEx.
	    if (iVerMajor >= 0 && iVerMinor > 3)
	    {
		TPanelsEx tpanelEx = GetByIdFromK3<TPanelsEx>(tpanelId);
		_ds.Update(createAndTransferPropertiesWithOrderId<ITPanels>(tpanelEx, orderInfoK3.Id), session);

		double cb = tpanelEx.CutB.HasValue ? tpanelEx.CutB.Value : 0;
		double cd = tpanelEx.CutD.HasValue ? tpanelEx.CutD.Value : 0;
		// A null cut offset counts as 0.
		panelMatrix.Translate(-cb, -cd);

		if (tpanelEx.Dir.HasValue)
		{
		    deg = tpanelEx.Dir.Value;
		    // Only positive directions rotate the matrix. deg still keeps a zero or negative Dir,
		    // and that value is what the joint check receives.
		    if (deg > 0)
		    {
			Utils.ApplyRotation(deg, ref panelMatrix);
		    }
		}

		// Both MinPlane values must be present; if only one is set, no offset is applied.
		if (tpanelEx.MinPlaneX.HasValue)
		{
		    if (tpanelEx.MinPlaneY.HasValue)
		    {
			Utils.ApplyTranslation(-tpanelEx.MinPlaneX.Value, -tpanelEx.MinPlaneY.Value, ref panelMatrix);
		    }
		}
	    }
	    else
	    {
		TPanels tpanel = GetByIdFromK3<TPanels>(tpanelId);
		_ds.Update(createAndTransferPropertiesWithOrderId<ITPanels>(tpanel, orderInfoK3.Id), session);

		double cb = tpanel.CutB.HasValue ? tpanel.CutB.Value : 0;
		double cd = tpanel.CutD.HasValue ? tpanel.CutD.Value : 0;
		panelMatrix.Translate(-cb, -cd);

		if (tpanel.Dir.HasValue)
		{
		    deg = tpanel.Dir.Value;
		    if (deg > 0)
		    {
			Utils.ApplyRotation(deg, ref panelMatrix);
		    }
		}
	    }

	    // Paths come in PathID order.
	    ICollection<TPaths> esPaths = GetAllTPathsByTPanelIdFromK3(tpanelId);
	    _ds.UpdateAll<ITPaths>(esPaths.Select(p => createAndTransferPropertiesWithOrderId<ITPaths>(p, orderInfoK3.Id)).ToList(), session);

	    ICollection<TElems> esTElems = GetAllTElemsByPanelIdFromK3(tpanelId);
	    _ds.UpdateAll<ITElems>(esTElems.Select(e => createAndTransferPropertiesWithOrderId<ITElems>(e, orderInfoK3.Id)).ToList(), session);

	    ICollection<TDecorates> esDecorates = GetAllByIdFromK3<TDecorates>("UnitPos", tpanelId);
	    _ds.UpdateAll<ITDecorates>(esDecorates.Select(e => createAndTransferPropertiesWithOrderId<ITDecorates>(e, orderInfoK3.Id)).ToList(), session);

	    // Joint values come only from the first path's params (i == 0). Later paths add contours
	    // without touching the joints.
	    for (int i = 0; i < esPaths.Count; i++)
	    {
		TPaths tpaths = esPaths.ElementAt(i);
		ICollection<TParams> esContourValues = GetAllTParamsByTPanelAndTPathFromK3(tpanelId, tpaths);
		_ds.UpdateAll<ITParams>(esContourValues.Select(e => createAndTransferPropertiesWithOrderId<ITParams>(e, orderInfoK3.Id)).ToList(), session);

		bool addJointInfo = i == 0;
		addContourAndJointInfo(part, esContourValues, esDecorates, panelMatrix, deg, addJointInfo, session);
	    }

	    // HashSets collapse rows reached through several elements. A true result from bandsH.Add
	    // or tnspvs.Add gates the follow-up query, so each band's params and each value's property
	    // are fetched once.
	    ISet<TBands> bandsH = new HashSet<TBands>();
	    ISet<TNNomenclature> tnsns = new HashSet<TNNomenclature>();
	    ISet<TNProperties> tnsps = new HashSet<TNProperties>();
	    ISet<TNPropertyValues> tnspvs = new HashSet<TNPropertyValues>();
	    ISet<TParams> tnlinks = new HashSet<TParams>();

	    ISet<TElems> topParents = new HashSet<TElems>();

	    // For each element this collects its bands and their params, its nomenclature and property
	    // values through PriceID, and its top parent.
	    foreach (TElems elem in esTElems)
	    {
		foreach (TBands th in GetAllByIdFromK3<TBands>("UnitPos", elem.UnitPos))
		{
		    if(bandsH.Add(th))
			tnlinks.AddAll(GetAllByIdFromK3<TParams>("UnitPos", th.UnitPos));
		}

		tnsns.AddAll(GetAllByIdFromK3<TNNomenclature>("Id", elem.PriceID));
		foreach (TNPropertyValues tnpv in GetAllByIdFromK3<TNPropertyValues>("EntityID", elem.PriceID))
		{
		    if (tnspvs.Add(tnpv))
			tnsps.AddAll(GetAllByIdFromK3<TNProperties>("Id", tnpv.PropertyID));
		}

		// Top parents are saved with MergeAll below, unlike the other sets, which use UpdateAll.
		TElems topParent = GetTopParentTElemsByTElemFromK3(elem.UnitPos);
		if (topParent != null)
		{
		    topParents.Add(topParent);
		}
	    }

	    _ds.UpdateAll<ITBands>(bandsH.Select(e => createAndTransferPropertiesWithOrderId<ITBands>(e, orderInfoK3.Id)).ToList(), session);
	    // Nomenclature, property values and properties are copied without an order id, because
	    // createAndTransferProperties sets none.
	    _ds.UpdateAll<ITNNomenclature>(tnsns.Select(e => createAndTransferProperties<ITNNomenclature>(e)).ToList(), session);
	    _ds.UpdateAll<ITNPropertyValues>(tnspvs.Select(e => createAndTransferProperties<ITNPropertyValues>(e)).ToList(), session);
	    _ds.UpdateAll<ITNProperties>(tnsps.Select(e => createAndTransferProperties<ITNProperties>(e)).ToList(), session);
	    _ds.UpdateAll<ITParams>(tnlinks.Select(e => createAndTransferPropertiesWithOrderId<ITParams>(e, orderInfoK3.Id)).ToList(), session);
	    _ds.MergeAll<ITElems>(topParents.Select(e => createAndTransferPropertiesWithOrderId<ITElems>(e, orderInfoK3.Id)).ToList(), session);

	    // A null column means no filter, so every TWorks row in the source is copied, not only
	    // this panel's.
	    ICollection<TWorks> esTWorks = GetAllByIdFromK3<TWorks>(null, tpanelId);
	    _ds.UpdateAll<ITWorks>(esTWorks.Select(e => createAndTransferPropertiesWithOrderId<ITWorks>(e, orderInfoK3.Id)).ToList(), session);

	    ICollection<TSlots> esTSlots = GetAllByIdFromK3<TSlots>("PanelPos", tpanelId);
	    _ds.UpdateAll<ITSlots>(esTSlots.Select(e => createAndTransferPropertiesWithOrderId<ITSlots>(e, orderInfoK3.Id)).ToList(), session);

	    ICollection<TButts> esTButts = GetAllByIdFromK3<TButts>("UnitPos", tpanelId);
	    _ds.UpdateAll<ITButts>(esTButts.Select(e => createAndTransferPropertiesWithOrderId<ITButts>(e, orderInfoK3.Id)).ToList(), session);

	    ICollection<TCuts> esTCuts = GetAllByIdFromK3<TCuts>("UnitPos", tpanelId);
	    _ds.UpdateAll<ITCuts>(esTCuts.Select(e => createAndTransferPropertiesWithOrderId<ITCuts>(e, orderInfoK3.Id)).ToList(), session);
				
	    // Parameters held by the panel, slot, butt, cut and decorate tables for this panel, in
	    // ParamID order.
	    ICollection<TParams> esWorkingParameters = GetAllTParamsByTPanelIdAndHoldTablesFromK3(tpanelId, new string[] { K3_TPANELS_TABLE,
					    K3_TSLOTS_TABLE, K3_TBUTTS_TABLE, K3_TCUTS_TABLE, K3_TDECORATES_TABLE });
	    _ds.UpdateAll<ITParams>(esWorkingParameters.Select(p => createAndTransferPropertiesWithOrderId<ITParams>(p, orderInfoK3.Id)).ToList(), session);
	}

	/// <summary>
	/// Params are deleted before elements because DeleteAllITParamsByITPanelId finds element
	/// UnitPos values by querying ITElems. Reversing the calls would find no elements and leave
	/// their params behind.
	/// </summary>
	private void deletePanelInfo(int itpanelId, int orderId, ISession session)
	{
	    DeleteITPanelById(itpanelId, orderId, session);
	    DeleteAllITParamsByITPanelId(itpanelId, orderId, session);
	    DeleteAllITElemsByITPanelId(itpanelId, orderId, session);
	}

	/// <summary>
	/// Filters the path's params to coordinate names and sorts them by ParamID, so points assemble
	/// in source order. It then builds a new Contour for the part with values moved by panelMatrix
	/// and saves both. With addJointInfo set it also sets the four joint values from three
	/// ConfigParam settings; a missing or unreadable setting counts as 0.
	/// </summary>
	private void addContourAndJointInfo(Part p, ICollection<TParams> parms, ICollection<TDecorates> decorates, Matrix panelMatrix, double panelDir, bool addJointInfo, ISession session)
	{
	    ICollection<TParams> tcontourValues = parms.Where(tparam => tparam.ParamName.Equals(K3_CONTOUR_X_PARAM)
			    || tparam.ParamName.Equals(K3_CONTOUR_Y_PARAM)
			    || tparam.ParamName.Equals(K3_CONTOUR_X1_PARAM)
			    || tparam.ParamName.Equals(K3_CONTOUR_Y1_PARAM)
			    || tparam.ParamName.Equals(K3_CONTOUR_X2_PARAM)
			    || tparam.ParamName.Equals(K3_CONTOUR_Y2_PARAM)
			    || tparam.ParamName.Equals(K3_CONTOUR_XM_PARAM)
			    || tparam.ParamName.Equals(K3_CONTOUR_YM_PARAM)
			    || tparam.ParamName.Equals(K3_CONTOUR_XC_PARAM)
			    || tparam.ParamName.Equals(K3_CONTOUR_YC_PARAM)
			    || tparam.ParamName.Equals(K3_CONTOUR_R_PARAM)).OrderBy(tp => tp.ParamID).ToList();

	    // The contour gets a fresh id, the ContourValues created next point at it, and the contour
	    // is saved before its values.
	    Contour contour = new Contour
	    {
		Id = _ds.GenerateNewId(),
		Part = p
	    };

	    ICollection<ContourValue> contourValues = createContourValues(contour, tcontourValues, panelMatrix, p);
	    _ds.Update(contour, session);
	    _ds.UpdateAll<ContourValue>(contourValues, session);

	    if (addJointInfo)
	    {
		double edgeValue = readSettingDoubleValueById(Data.Param.CG_REAL_JOINT_EDGE);
		double curvelinValue = readSettingDoubleValueById(Data.Param.CG_REAL_JOINT_CURVELIN);
		double decorateValue = readSettingDoubleValueById(Data.Param.CG_REAL_JOINT_DECORATE);
		// Any direction other than 0 or 90 degrees (within Utils.GLOBAL_TOL) gives every side the
		// same allowance, the curved one, with no per-side contour check.
		if (!Utils.IsEqual(panelDir, 0, Utils.GLOBAL_TOL) && !Utils.IsEqual(panelDir, 90, Utils.GLOBAL_TOL))
		{
		    p.JointBottom = curvelinValue;
		    p.JointRight = curvelinValue;
		    p.JointLeft = curvelinValue;
		    p.JointTop = curvelinValue;
		}
		else
		{
		    // At 90 degrees getParamValueForJointSide shifts the side codes. Each side is passed
		    // with its two adjoining corners for the arc check.
		    bool isRotated90 = Utils.IsEqual(panelDir, 90, Utils.GLOBAL_TOL);
		    p.JointLeft = this.getJointValue(p, parms, JointSide.LEFT, JointSide.LEFT_TOP, JointSide.BOTTOM_LEFT, isRotated90,
						    panelMatrix, curvelinValue, edgeValue);
		    p.JointRight = this.getJointValue(p, parms, JointSide.RIGHT, JointSide.TOP_RIGHT, JointSide.RIGHT_BOTTOM, isRotated90,
						    panelMatrix, curvelinValue, edgeValue);
		    p.JointTop = this.getJointValue(p, parms, JointSide.TOP, JointSide.LEFT_TOP, JointSide.TOP_RIGHT, isRotated90,
						    panelMatrix, curvelinValue, edgeValue);
		    p.JointBottom = this.getJointValue(p, parms, JointSide.BOTTOM, JointSide.RIGHT_BOTTOM, JointSide.BOTTOM_LEFT, isRotated90,
						    panelMatrix, curvelinValue, edgeValue);
		}
		// Any one decorate on map A, F or ALL raises all four sides to at least the decorate
		// allowance. One match is enough, so the loop stops at the first.
		foreach(TDecorates dp in decorates)
		{
		    if(dp.Map == K3_PLANE_DECORATE_A || dp.Map == K3_PLANE_DECORATE_F || dp.Map == K3_PLANE_DECORATE_ALL)
		    {
			p.JointLeft = Math.Max(p.JointLeft, decorateValue);
			p.JointRight = Math.Max(p.JointRight, decorateValue);
			p.JointTop = Math.Max(p.JointTop, decorateValue);
			p.JointBottom = Math.Max(p.JointBottom, decorateValue);
			break;
		    }
		}
	    }
	}

	/// <summary>
	/// Decides whether a side has a curved joint and whether it has an edge, then picks the
	/// allowance. Both give the larger of the two values, curved alone gives curvelinValue, edge
	/// alone gives edgeValue, and neither gives 0. Example: curvelin 2 and edge 1.5 with both
	/// present gives 2.
	/// </summary>
	private double getJointValue(Part p, ICollection<TParams> parms, JointSide side, JointSide nextSide1, JointSide nextSide2, bool isRotated90, Matrix panelMatrix, double curvelinValue, double edgeValue)
	{
	    bool hasCurvelin = false, hasEdge = false;

	    // The IDLine code picks the contour rows that lie on this side.
	    int paramValueForSide = this.getParamValueForJointSide(side, isRotated90);

	    ICollection<TParams> esIdenLine = parms.Where(tparam => tparam.ParamName.Equals(K3_CONTOUR_IDLINE_PARAM)
					    && Convert.ToInt32(tparam.NumValue.Value) == paramValueForSide).ToList();
	    if (esIdenLine.Count == 0 || esIdenLine.Count > 1)
	    {
		/* В этом случае контура на сторонах стыка нет или их несколько.
		 * Проходим по этим контурам и ищем те, у которых есть привязка к ЗП.
		 * В этом случае стык у текущей стороны помечается как кривая */
		hasCurvelin = true;
		hasEdge = false;
		// With no IDLine rows the loop does not run and hasEdge stays false. Otherwise hasEdge is
		// true if any of the contours has a BandUnitPos row.
		foreach(TParams tpParam in esIdenLine)
		{
		    int contourIndex = tpParam.Hold3;
		    TParams tpZP = parms.Where(tparam => tparam.Hold3 == contourIndex)
						.Where(tparam => tparam.ParamName.Equals(K3_CONTOUR_BANDUNITPOS_PARAM)).FirstOrDefault();
		    hasEdge = (tpZP != null);
		    if (hasEdge)
			break;
		}
	    }
	    else
	    {
		// Exactly one contour is on this side. Hold3 groups the rows of one contour.
		int contourIndex = esIdenLine.First().Hold3;
		ICollection<TParams> contourParms = parms.Where(tparam => tparam.Hold3 == contourIndex).ToList();
		TParams zpParam = contourParms.Where(tparam => tparam.ParamName.Equals(K3_CONTOUR_BANDUNITPOS_PARAM)).FirstOrDefault();
		hasEdge = zpParam != null;
		// Only line-type params (Hold2 == LINE) with endpoint names are used, so an arc on the side
		// yields no values and falls into the curved branch.
		ICollection<TParams> esContourValues = contourParms.Where(tparam => tparam.Hold2 == Data.ContourSegmentType.LINE
						&& (tparam.ParamName.Equals(K3_CONTOUR_X1_PARAM) || 
						    tparam.ParamName.Equals(K3_CONTOUR_Y1_PARAM) ||
						    tparam.ParamName.Equals(K3_CONTOUR_X2_PARAM) ||
						    tparam.ParamName.Equals(K3_CONTOUR_Y2_PARAM))).ToList();
		// For a side made of one straight segment, cvs holds its two endpoints. Any other count
		// counts as curved.
		ICollection<ContourValue> cvs = createContourValues(null, esContourValues, Matrix.Identity, p);
		if (cvs.Count == 0 || cvs.Count > 2)
		{
		    /* Нет контура стороны стыка или их несколько */
		    hasCurvelin = true;
		}
		else
		{
		    //Точки вершин контура стороны стыка с учетом возможных модификаций длины и ширины плиты плана
		    Point v1 = new Point 
			{X = cvs.First().X.Value, Y = cvs.First().Y.Value};
		    Point v2 = new Point
			{ X = cvs.Last().X.Value, Y = cvs.Last().Y.Value };
		    v1 = Point.Multiply(v1, panelMatrix);
		    v2 = Point.Multiply(v2, panelMatrix);
		    /* Направляющий вектор контура стороны стыка */
		    Vector contourV = new Vector
		    {
			X = v1.X - v2.X,
			Y = v1.Y - v2.Y
		    };

		    //Вершины стороны плиты
		    Point p1 = new Point
		    {
			X = 0,
			Y = 0
		    }, p2 = new Point
		    {
			X = 0,
			Y = 0
		    };
		    // Only the four plain sides reach this call, and each gets two corner points from
		    // getPartSidePoints.
		    this.getPartSidePoints(p, side, ref p1, ref p2);
		    /* Направляющий вектор той стороны плиты, к которой обрабатывается контур */
		    Vector sideV = new Vector
		    {
			X = p1.X - p2.X,
			Y = p1.Y - p2.Y
		    };
		    /* У контура и стороны плиты параллельны направляющие векторы? */
		    if (!Utils.IsEqual(Vector.CrossProduct(contourV, sideV), 0, Utils.GLOBAL_TOL))
		    {
			// A nonzero cross product means the segment is not parallel to the panel side, so the
			// side counts as curved.
			hasCurvelin = true;
		    }
		    else if ((Utils.IsEqual(p1, v1, Utils.GLOBAL_TOL) && Utils.IsEqual(p2, v2, Utils.GLOBAL_TOL)) || (Utils.IsEqual(p1, v2, Utils.GLOBAL_TOL) && Utils.IsEqual(p2, v1, Utils.GLOBAL_TOL)))
		    {
			// The segment's endpoints match the side's corners in either direction, so the side is
			// one straight, full-length edge.
			hasCurvelin = false;
		    }
		    else
		    {
			/* Контур и сторона плиты параллельны, но не коллинеарны
			 * вектор между p1 и v2 коллинеарен направляющим векторам контура и стороны плиты? 
			 */
			Vector diff = new Vector
			{
			    X = p1.X - v1.X,
			    Y = p1.Y - v2.Y
			};
			// hasCurvelin becomes the AND of the two corner checks, and a corner with no tagged
			// contour counts as true.
			if (Utils.IsEqual(Vector.CrossProduct(diff, sideV), 0, Utils.GLOBAL_TOL))
			{
			    hasCurvelin = isSmoothArcConjugation(parms, v1, v2, nextSide1, isRotated90, panelMatrix) && 
						    isSmoothArcConjugation(parms, v1, v2, nextSide2, isRotated90, panelMatrix);
			}
			else
			{
			    hasCurvelin = true;
			}
		    }
		}
	    }

	    double result = 0;
	    if (hasCurvelin && hasEdge)
	    {
		result = Math.Max(curvelinValue, edgeValue);
	    }
	    else if (hasCurvelin)
	    {
		result = curvelinValue;
	    }
	    else if (hasEdge)
	    {
		result = edgeValue;
	    }

	    return result;
	}

	/// <summary>
	/// Codes run from 1 to 8 around the panel. The 90-degree case moves each code back by two,
	/// wrapping from 1 to 7 and from 2 to 8. Example: LEFT is 3 normally and 1 when rotated, and
	/// TOP goes from 1 to 7.
	/// </summary>
	private int getParamValueForJointSide(JointSide side, bool isRotated90)
	{
	    switch(side)
	    {
		case JointSide.LEFT:
		    return isRotated90 ? 1 : 3;
		case JointSide.BOTTOM: 
		    return isRotated90 ? 3 : 5;
		case JointSide.RIGHT:
		    return isRotated90 ? 5 : 7;
		case JointSide.TOP:
		    return isRotated90 ? 7 : 1;
		case JointSide.LEFT_TOP:
		    return isRotated90 ? 8 : 2;
		case JointSide.RIGHT_BOTTOM:
		    return isRotated90 ? 4 : 6;
		case JointSide.TOP_RIGHT:
		    return isRotated90 ? 6 : 8;
		case JointSide.BOTTOM_LEFT:
		    return isRotated90 ? 2 : 4;
		default:
		    return 0;
	    }
	}

	/// <summary>
	/// Gives a side of a Length by Width rectangle with one corner at the origin, each side walked
	/// in the same turning direction: TOP (0,0) to (L,0), LEFT (L,0) to (L,W), BOTTOM (L,W) to
	/// (0,W), RIGHT (0,W) to (0,0). Corner values leave p1 and p2 as they were passed.
	/// </summary>
	private void getPartSidePoints(Part p, JointSide side, ref Point p1, ref Point p2)
	{
	    switch(side)
	    {
		case JointSide.TOP:
		    p1.X = 0;
		    p1.Y = 0;
		    p2.X = p.Length;
		    p2.Y = 0;
		    break;
		case JointSide.LEFT:
		    p1.X = p.Length;
		    p1.Y = 0;
		    p2.X = p.Length;
		    p2.Y = p.Width;
		    break;
		case JointSide.BOTTOM:
		    p1.X = p.Length;
		    p1.Y = p.Width;
		    p2.X = 0;
		    p2.Y = p.Width;
		    break;
		case JointSide.RIGHT:
		    p1.X = 0;
		    p1.Y = p.Width;
		    p2.X = 0;
		    p2.Y = 0;
		    break;
	    }
	}

	/// <summary>
	/// Returns true when no contour is tagged for the corner. Otherwise it needs an arc (Hold2 ==
	/// ARC) with at least three values, taken as start, end and midpoint, and tests whether the arc
	/// centre, moved by panelMatrix, lies within 0.01 of the X or Y of either segment endpoint.
	/// </summary>
	private bool isSmoothArcConjugation(ICollection<TParams> parms, Point p1, Point p2, JointSide side, bool isRotated90, Matrix panelMatrix)
	{
	    int paramValueForSide = this.getParamValueForJointSide(side, isRotated90);
	    ICollection<TParams> esIdenLine = parms.Where(tparam => tparam.ParamName.Equals(K3_CONTOUR_IDLINE_PARAM)
					    && Convert.ToInt32(tparam.NumValue.Value) == paramValueForSide).ToList();
	    if (esIdenLine.Count == 0)
	    {
		return true;
	    }

	    //По определению OuterLoop или InnerLoop. Простой контур
	    int contourIndex = esIdenLine.First().Hold3;
	    // When several contours carry the corner code, only the first one's rows are used.
	    ICollection<TParams> esContourValues = parms.Where(tparam => tparam.Hold3 == contourIndex)
				    .Where(tparam => tparam.Hold2 == Data.ContourSegmentType.ARC
				    && (tparam.ParamName.Equals(K3_CONTOUR_X1_PARAM) ||
					tparam.ParamName.Equals(K3_CONTOUR_Y1_PARAM) ||
					tparam.ParamName.Equals(K3_CONTOUR_X2_PARAM) ||
					tparam.ParamName.Equals(K3_CONTOUR_Y2_PARAM) ||
					tparam.ParamName.Equals(K3_CONTOUR_XM_PARAM) ||
					tparam.ParamName.Equals(K3_CONTOUR_YM_PARAM))).ToList();

	    // p is left out here, unlike the other calls. The arc is moved into panel coordinates, like
	    // the segment endpoints p1 and p2 that its centre is compared with.
	    ICollection<ContourValue> cvs = createContourValues(null, esContourValues, panelMatrix);
	    // Fewer than three values means the corner contour is not a complete arc, for example a
	    // line, so the corner is not smooth.
	    if(cvs.Count < 3)
	    {
		return false;
	    }
	    ContourValue cvStart = cvs.ElementAt(0);
	    Point cpStart = new Point{ X = cvStart.X.Value, Y = cvStart.Y.Value};
	    ContourValue cvEnd = cvs.ElementAt(1);
	    Point cpEnd = new Point{ X = cvEnd.X.Value, Y = cvEnd.Y.Value};
	    ContourValue cvM = cvs.ElementAt(2);
	    Point cpM = new Point { X = cvM.XM.Value, Y = cvM.YM.Value };
	    // The third value supplies the midpoint through XM and YM. The centre is computed from
	    // start, midpoint and end.
	    Point center = ContourUtils.ComputeArcCenter(cpStart, cpM, cpEnd);

	    // The tolerance here is a fixed 0.01, not Utils.GLOBAL_TOL. Example: centre (100, 40) with
	    // endpoints (100, 0) and (100, 50) matches on X, so the result is true.
	    return Utils.IsEqual(center.X, p1.X, 1e-2) ||
		    Utils.IsEqual(center.Y, p1.Y, 1e-2) ||
		    Utils.IsEqual(center.X, p2.X, 1e-2) ||
		    Utils.IsEqual(center.Y, p2.Y, 1e-2);
	}

	/// <summary>
	/// Clamps X into [0, length] and Y into [0, width], and does the same for XM and YM, each pair
	/// only when both of its members are set. Example: length 600 turns X -0.3 into 0 and X 600.2
	/// into 600.
	/// </summary>
	private void CorrectContourValues(double length, double width, ref ContourValue cv)
	{
	    if (cv.X.HasValue && cv.Y.HasValue)
	    {
		cv.X = (cv.X < 0) ? 0 : cv.X; cv.X = (cv.X > length) ? length : cv.X;
		cv.Y = (cv.Y < 0) ? 0 : cv.Y; cv.Y = (cv.Y > width) ? width : cv.Y;
	    }
	    if (cv.XM.HasValue && cv.YM.HasValue)
	    {
		cv.XM = (cv.XM < 0) ? 0 : cv.XM; cv.XM = (cv.XM > length) ? length : cv.XM;
		cv.YM = (cv.YM < 0) ? 0 : cv.YM; cv.YM = (cv.YM > width) ? width : cv.YM;
	    }
	}

	/// <summary>
	/// Accumulates rows into one ContourValue until the validator for its type reports it complete.
	/// It then moves the value by the matrix, adds it and starts a fresh one with the next point
	/// index. Rows the setter rejects are skipped, and an incomplete value at the end is dropped.
	/// Each opened value takes an id from _ds even if it is dropped later. Example: line rows X1=0,
	/// Y1=0, X2=100, Y2=0 give index 0 at (0,0) and index 1 at (100,0).
	/// </summary>
	private ICollection<ContourValue> createContourValues(Contour contour, ICollection<TParams> tcontourValues, 
	    Matrix panelMatrix, Part p = null)
	{
	    int pointIndex = 0;
	    Point point = new Point();
	    ContourValue cv = null;
	    ICollection<ContourValue> contourValues = new List<ContourValue>();
	    foreach(TParams tcv in tcontourValues)
	    {
		if (cv == null)
		{
		    cv = new ContourValue
		    {
			Id = _ds.GenerateNewId(),
			Type = tcv.Hold2,
			Contour = contour,
			PointIndex = pointIndex
		    };
		}
		// cv.Type comes from Hold2 of the row that opened the value, so later rows of another type
		// are read with this value's setter.
		ContourValuesSetter cvSetter = ContourValuesSetter.GetContourValuesSetter(cv.Type);
		if (cvSetter != null && cvSetter.setContourValueFromK3(tcv, ref cv))
		{
		    ContourValuesValidator cvsValidator = ContourValuesValidator.GetContourValidator(cv.Type);
		    if (cvsValidator != null && cvsValidator.IsValidContourValues(cv))
		    {
			// Identity matrices skip the transform. getJointValue passes Matrix.Identity so it can
			// read raw coordinates.
			if (!panelMatrix.IsIdentity)
			{
			    if (cv.X.HasValue && cv.Y.HasValue)
			    {
				point.X = cv.X.Value;
				point.Y = cv.Y.Value;
				// Point.Multiply includes the matrix translation, which a vector would ignore.
				point = Point.Multiply(point, panelMatrix);
				cv.X = point.X;
				cv.Y = point.Y;
			    }
			    if (cv.XM.HasValue && cv.YM.HasValue)
			    {
				point.X = cv.XM.Value;
				point.Y = cv.YM.Value;
				point = Point.Multiply(point, panelMatrix);
				cv.XM = point.X;
				cv.YM = point.Y;
			    }
			}
			contourValues.Add(cv);
			cv = null;
			++pointIndex;
		    }
		}
	    }
	    return contourValues;
	}

	/// <summary>
	/// Copies each public property that has a writable target of the same name, except Id. It then
	/// writes orderId to OrderID when the target has one and calls SetId when present, so SetId
	/// sees the copied values and the order id. Mismatched property types make SetValue throw.
	/// </summary>
	private T createAndTransferPropertiesWithOrderId<T>(Object source, int orderId) where T : class, new()
	{
	    T target = new T();

	    Type sourceType = source.GetType();
	    Type targetType = target.GetType();

	    foreach(PropertyInfo sourceProp in sourceType.GetProperties())
	    {
		PropertyInfo targetProp = targetType.GetProperty(sourceProp.Name);
		if (targetProp != null && targetProp.CanWrite && targetProp.Name != "Id")
		{
		    targetProp.SetValue(target, sourceProp.GetValue(source, null), null);
		}
	    }

	    // Any OrderID copied from the source is overwritten here.
	    PropertyInfo orderIDProp = targetType.GetProperty("OrderID");
	    if (orderIDProp != null && orderIDProp.CanWrite)
	    {
		orderIDProp.SetValue(target, orderId, null);
	    }

	    MethodInfo setIdMethod = targetType.GetMethod(SET_ID_METHOD);
	    if(setIdMethod != null)
	    {
		setIdMethod.Invoke(target, null);
	    }

	    return target;
	}

	/// <summary>
	/// Same copy as createAndTransferPropertiesWithOrderId, except that Id is copied too and no
	/// OrderID is set.
	/// </summary>
	private T createAndTransferProperties<T>(Object source) where T : class, new()
	{
	    T target = new T();

	    Type sourceType = source.GetType();
	    Type targetType = target.GetType();

	    foreach (PropertyInfo sourceProp in sourceType.GetProperties())
	    {
		PropertyInfo targetProp = targetType.GetProperty(sourceProp.Name);
		if (targetProp != null && targetProp.CanWrite)
		{
		    targetProp.SetValue(target, sourceProp.GetValue(source, null), null);
		}
	    }

	    MethodInfo setIdMethod = targetType.GetMethod(SET_ID_METHOD);
	    if (setIdMethod != null)
	    {
		setIdMethod.Invoke(target, null);
	    }

	    return target;
	}

	/// <summary>
	/// Filters by equality on one column; a null column returns the whole table.
	/// </summary>
	private ICollection<T> GetAllByIdFromK3<T>(string column, int id) where T : class
	{
	    DetachedCriteria criteria = DetachedCriteria.For<T>();
	    if (column != null)
	    {
		criteria.Add(Restrictions.Eq(column, id));
	    }
	    return _dsK3.GetAllWithCriteria<T>(criteria);
	}

	/// <summary>
	/// Returns the panel's own element together with its children whose UnitPos also appears in
	/// TBands.
	/// </summary>
	private ICollection<TElems> GetAllTElemsByPanelIdFromK3(int itpanelId)
	{
	    DetachedCriteria tbandsH = DetachedCriteria.For<TBands>("tb");
	    tbandsH.SetProjection(Projections.Property("tb.UnitPos"));

	    DetachedCriteria tcriteria = DetachedCriteria.For<TElems>();
	    tcriteria.Add(Restrictions.Or(
			    Restrictions.Eq("UnitPos", itpanelId),
			    Restrictions.And(
				Restrictions.Eq("ParentPos", itpanelId),
				Subqueries.PropertyIn("UnitPos", tbandsH))));
	    return _dsK3.GetAllWithCriteria<TElems>(tcriteria);
	}

	/// <summary>
	/// The subquery yields the element's TopParentPos, and the outer query returns the element with
	/// that UnitPos, or null. An element whose TopParentPos is its own UnitPos returns itself.
	/// </summary>
	private TElems GetTopParentTElemsByTElemFromK3(int elemId)
	{
	    DetachedCriteria tcriteria1 = DetachedCriteria.For<TElems>("te");
	    tcriteria1.SetProjection(Projections.Property("te.TopParentPos"));
	    tcriteria1.Add(Restrictions.Eq("te.UnitPos", elemId));

	    DetachedCriteria tcriteria = DetachedCriteria.For<TElems>();
	    tcriteria.Add(Subqueries.PropertyIn("UnitPos", tcriteria1));
	    return _dsK3.GetFirstWithCriteria<TElems>(tcriteria);
	}

	/// <summary>
	/// Paths of this panel that either have a CutPos used by one of the panel's slots or are plane
	/// result paths, ordered by PathID. The inner PanelPos test repeats the outer one.
	/// </summary>
	private ICollection<TPaths> GetAllTPathsByTPanelIdFromK3(int tpanelId)
	{
	    DetachedCriteria tslots = DetachedCriteria.For<TSlots>("sl");
	    tslots.SetProjection(Projections.Property("sl.CutPos"));
	    tslots.Add(Restrictions.Eq("sl.PanelPos", tpanelId));

	    DetachedCriteria tcriteria = DetachedCriteria.For<TPaths>();
	    AbstractCriterion ORJunction = Restrictions.And(Restrictions.Eq("PanelPos", tpanelId),
					    Restrictions.And(
						Restrictions.Eq("IsPlanePath", true),
						Restrictions.Eq("IsResult", true)
					    ));
	    tcriteria.Add(Restrictions.And(
					Restrictions.Eq("PanelPos", tpanelId),
					Restrictions.Or(
					    Subqueries.PropertyIn("CutPos", tslots),
					    ORJunction
					    )
				    ));
	    tcriteria.AddOrder(Order.Asc("PathID"));

	    return _dsK3.GetAllWithCriteria<TPaths>(tcriteria);
	}

	/// <summary>
	/// Params of one path: UnitPos is the panel, Hold1 is the PathID and HoldTable is TPaths,
	/// ordered by ParamID.
	/// </summary>
	private ICollection<TParams> GetAllTParamsByTPanelAndTPathFromK3(int tpanelId, TPaths tpath)
	{
	    DetachedCriteria tcriteria = DetachedCriteria.For<TParams>();
	    tcriteria.Add(Restrictions.Eq("UnitPos", tpanelId));
	    tcriteria.Add(Restrictions.Eq("Hold1", tpath.PathID));
	    tcriteria.Add(Restrictions.Eq("HoldTable", K3_TPATHS_TABLE));
	    tcriteria.AddOrder(Order.Asc("ParamID"));

	    return _dsK3.GetAllWithCriteria<TParams>(tcriteria);
	}

	private ICollection<TParams> GetAllTParamsByTPanelIdAndHoldTablesFromK3(int tpanelId, string[] holdTables)
	{
	    DetachedCriteria tcriteria = DetachedCriteria.For<TParams>();
	    tcriteria.Add(Restrictions.Eq("UnitPos", tpanelId));
	    tcriteria.Add(Restrictions.In("HoldTable", holdTables));
	    tcriteria.AddOrder(Order.Asc("ParamID"));

	    return _dsK3.GetAllWithCriteria<TParams>(tcriteria);
	}

	private ICollection<TParams> GetAllTParamsByHoldTablesFromK3(string[] holdTables)
	{
	    DetachedCriteria tcriteria = DetachedCriteria.For<TParams>();
	    tcriteria.Add(Restrictions.In("HoldTable", holdTables));
	    tcriteria.AddOrder(Order.Asc("ParamID"));

	    return _dsK3.GetAllWithCriteria<TParams>(tcriteria);
	}

	/// <summary>
	/// A missing row and any exception both give 0.0. A row with a null RealValue throws inside the
	/// try, so it also gives 0.0.
	/// </summary>
	private double readSettingDoubleValueById(int id)
	{
	    try
	    {
		ConfigParam param = _ds.GetById<ConfigParam>(id);
		return param == null ? 0.0 : param.RealValue.Value;
	    }
	    catch(Exception)
	    {
	    }
	    return 0.0;
	}

	/// <summary>
	/// An HQL bulk delete runs directly in the database without loading entities into the session.
	/// </summary>
	private void DeleteITPanelById(int itpanelId, int orderId, ISession session)
	{
	    session.CreateQuery("DELETE FROM ITPanels WHERE OrderID = :orderId AND UnitPos = :panelId")
			    .SetParameter("panelId", itpanelId)
			    .SetParameter("orderId", orderId)
			    .ExecuteUpdate();
	}

	private void DeleteAllITElemsByITPanelId(int itpanelId, int orderId, ISession session)
	{
	    // Removes the panel element and its direct children for the order.
	    session.CreateQuery("DELETE FROM ITElems WHERE OrderID = :orderId AND (UnitPos = :panelId OR ParentPos = :panelId)")
			    .SetParameter("panelId", itpanelId)
			    .SetParameter("orderId", orderId)
			    .ExecuteUpdate();
	}

	private void DeleteAllITParamsByITPanelId(int itpanelId, int orderId, ISession session)
	{
	    // Collects the UnitPos values of the panel element and its children for the order, so the
	    // params keyed by them can be removed.
	    IList esElems = session.CreateQuery("SELECT UnitPos FROM ITElems WHERE OrderID = :orderId AND (UnitPos = :panelId OR ParentPos = :panelId)")
			    .SetParameter("panelId", itpanelId)
			    .SetParameter("orderId", orderId)
			    .List();
	    // The delete is skipped when no element matches, so an empty IN list is never sent.
	    if (esElems.Count > 0)
	    {
		session.CreateQuery("DELETE FROM ITParams WHERE OrderID = :orderId AND UnitPos IN (:elems)")
			    .SetParameter("orderId", orderId)
			    .SetParameterList("elems", esElems)
			    .ExecuteUpdate();
	    }
	}
    }
}
