namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Supplies test data settings.
    /// </summary>
    public interface ITestDataProvider
    {

        /// <summary>
        /// Informacion con la query para traer los datos de prueba
        /// </summary>
        /// <returns>La informacion, null si no se paso esta informacion en el config</returns>
        TestData GetTestData();
    }
}
